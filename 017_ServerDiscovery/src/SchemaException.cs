/*
 * An exception for schema errors that carries an ErrorKind, Default or Alternate, which only the
 * constructor sets.
 */
using System;

public class SchemaException : Exception
{
    public enum ErrorKind
    {
        Default,
        Alternate
    }

    ErrorKind errorKind;

    public ErrorKind Kind {get{ return errorKind; } private set { errorKind = value; } }

    public SchemaException(ErrorKind kind, string message)
        :base(message)
    {
        Kind = kind;
    }
}
