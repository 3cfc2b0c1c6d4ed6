/*
 * Kinds of event reported home; Call sends the member name as text.
 */
namespace CallHome.Enums
{
    public enum CallType
    {
        PRODUCT_INSTALLED,
        PRODUCT_UNINSTALLED,
    }
}
