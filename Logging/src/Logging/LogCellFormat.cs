namespace Logging
{
    /// <summary>
    /// Keeps a log line to one line: a cell with a comma, a quote or a line break is quoted, its
    /// quotes doubled and its line breaks written as \n; a null cell is empty.
    /// </summary>
    internal class LogCellFormat
    {
        public string Format(string cell)
        {
            if (string.IsNullOrEmpty(cell))
                return string.Empty;
            if (cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return cell;
            return "\"" + cell.Replace("\"", "\"\"").Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n") + "\"";
        }
    }
}
