/// <summary>Outcome of a server request.</summary>
public enum RequestStatus
{
    Success,
    Fail
}
