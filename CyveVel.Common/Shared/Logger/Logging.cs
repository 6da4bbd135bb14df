namespace CyveVel.Common.Shared.Logger;

/// <summary>
/// A CSV log file: one line per entry with the time, activity, operation, message, result and
/// stack trace. The header is written when the file is new.
/// </summary>
public class Logging
{
    public enum logType
    {
        Error,
        Debug
    }

    public enum actType
    {
        FileDownload
    }

    public enum resType
    {
        Error,
        Debug
    }

    private readonly StreamWriter _writer;

    public Logging(string filePath, logType logType)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(filePath));
        var isNew = !File.Exists(filePath);
        _writer = new StreamWriter(filePath, true);
        if (isNew)
        {
            _writer.WriteLine("Time,LogType,Activity,Operation,Message,Result,StackTrace");
        }
        _logType = logType;
    }

    private readonly logType _logType;

    public void Log(actType actType, string operation, string message, resType resType, string stackTrace)
    {
        var fields = new[] { DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), _logType.ToString(), actType.ToString(), operation, message, resType.ToString(), stackTrace };
        _writer.WriteLine(string.Join(",", fields.Select(f => "\"" + (f ?? "").Replace("\"", "\"\"") + "\"")));
    }

    public void Close()
    {
        _writer.Close();
    }
}
