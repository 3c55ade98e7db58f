/// <summary>
/// Creates and removes links between an Output and an Input. Connect returns the existing link when
/// both ports already share it. Otherwise it detaches any link either port holds, then builds a new
/// one.
/// </summary>
public static class ConnectionHelper
{
  public static Connection Connect(IProcessor source, Output output, IProcessor target, Input input)
  {
    if ((output.Connection != null) && (input.Connection == output.Connection))
    {
      return output.Connection;
    }

    if (output.Connection != null)
    {
      Disconnect(output.Connection);
    }

    if (input.Connection != null)
    {
      Disconnect(input.Connection);
    }

    return new Connection(source, output, target, input);
  }

  public static bool Disconnect(Connection con)
  {
    if (con == null)
    {
      return false;
    }

    con.Detach();
    return true;
  }
}
