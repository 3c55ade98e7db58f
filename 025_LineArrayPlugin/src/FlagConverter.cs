/*
 * Converts booleans to and from the exact lowercase strings "true" and "false", so a value
 * formatted here always parses back to itself.
 */
namespace LineArrayPlugin
{
#pragma warning disable SA1402
#pragma warning disable SA1600
    public static class FlagConverter
    {
        public static string FormatFlag(bool flag)
        {
            if (!flag) return "false";
            return "true";
        }

        public static bool ParseFlag(string flag)
        {
            // Matching is case-sensitive, so "True", null or any other string reaches the
            // exception.
            switch (flag)
            {
                case "true":
                    return true;
                case "false":
                    return false;
            }

            throw new System.ArgumentException("Unknown flag state: " + flag);
        }
    }
}
