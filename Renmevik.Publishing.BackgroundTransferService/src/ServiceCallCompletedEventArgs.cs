using System;
using System.ComponentModel;

/// <summary>
/// Completion of a call of a media server upload service: the encoded answer as text.
/// </summary>
public class ServiceCallCompletedEventArgs : AsyncCompletedEventArgs
{
    public ServiceCallCompletedEventArgs(string result, Exception error, bool cancelled, object userState)
        : base(error, cancelled, userState)
    {
        Result = result;
    }

    public string Result { get; private set; }
}

public class CreateUploadContextCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public CreateUploadContextCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}

public class AbortUploadContextCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public AbortUploadContextCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}

public class EndUploadContextCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public EndUploadContextCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}

public class StartFileUploadCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public StartFileUploadCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}

public class UploadFileDataPacketCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public UploadFileDataPacketCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}

public class EndFileUploadCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public EndFileUploadCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}

public class AbortFileUploadCompletedEventArgs : ServiceCallCompletedEventArgs
{
    public AbortFileUploadCompletedEventArgs(string result, Exception error, bool cancelled, object userState) : base(result, error, cancelled, userState) { }
}
