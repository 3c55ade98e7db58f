/*
 * Creates SDK output schemas. CreateOutputs gives ids 0 to count − 1 and names made of the prefix
 * plus the id, so "out" and 2 give out0 and out1.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

public class OutputSchemaFactory
{
    public static OutputSchema CreateOutput(string name, long id)
    {
        return new OutputSchema { Id = id, Name = name };
    }

    public static OutputSchema[] CreateOutputs(string prefix, int count)
    {
        OutputSchema[] array = new OutputSchema[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = OutputSchemaFactory.CreateOutput(prefix + i, i);
        }

        return array;
    }
}
