/*
 * Creates SDK input schemas. CreateInputs numbers them from 0, so prefix "in" and count 3 give
 * in0, in1 and in2 with ids 0, 1 and 2.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

public static class InputSchemaFactory
{
    public static InputSchema CreateInput(string name, long id)
    {
        return new InputSchema { Id = id, Name = name };
    }

    public static InputSchema[] CreateInputs(string prefix, int count)
    {
        InputSchema[] array = new InputSchema[count];
        for (int i = 0; i < count; i++)
        {
            array[i] = InputSchemaFactory.CreateInput(prefix + i, i);
        }

        return array;
    }
}
