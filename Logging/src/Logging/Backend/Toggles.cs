/*
 * Read once when LogBackendStore installs its first logger, deciding crash-handler registration.
 */
namespace Logging.Backend
{
	public class Toggles
	{
		public static bool Handle_AppDomainCurrentDomainUnhandledException = true;
    }
}
