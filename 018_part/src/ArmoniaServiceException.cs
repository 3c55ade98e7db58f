using System;

/// <summary>
/// The Armonia service answered an operation with an error.
/// </summary>
public class ArmoniaServiceException : Exception
{
    public enum ErrorCode
    {
        Operation
    }

    public ArmoniaServiceException(ErrorCode code, string message)
        : base(message)
    {
        Code = code;
    }

    public ErrorCode Code { get; }
}
