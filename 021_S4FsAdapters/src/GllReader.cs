namespace S4Fs.Adapters
{
    using System.ComponentModel.Composition;

    [Export]
    public class GllReader : IGllDataReader
    {
        /// <summary>
        /// The parser is fed the whole buffer before decoding starts.
        /// </summary>
        public IMaybe<SourceData> ReadGll(byte[] data)
        {
            var context = new GllParser(true);
            context.lcbr(data);

            var obj = default(SourceData);
            // When decoding reports false, the return value is default, which is null for this
            // interface type.
            return GllDecoder.lbnc(context, ref obj) ? new Maybe<SourceData>(obj) : default;
        }
    }
}
