/// <summary>
/// A binary writer with a settable position (BinaryBuffer is one). lcbw writes a double.
/// </summary>
public interface BinaryStreamBase
{
    long GetPosition();
    void SetPosition(long position);
    void WriteInt16(short value);
    void WriteInt32(int value);
    void lcbw(double value);
}

/// <summary>
/// A binary reader with a settable position (BinaryBuffer is one). qxwt reads a double.
/// </summary>
public interface IAtmosphereReader
{
    long GetPosition();
    void SetPosition(long position);
    short ReadInt16();
    int ReadInt32();
    double qxwt();
}
