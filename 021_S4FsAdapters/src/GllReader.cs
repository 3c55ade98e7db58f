namespace S4Fs.Adapters
{
    using System.ComponentModel.Composition;
    using s4fs;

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
            // When decoding reports false, the return value is an empty Maybe (ihkt).
            return GllDecoder.lbnc(context, ref obj) ? new Maybe<SourceData>(obj) : Maybe<SourceData>.ihkt();
        }
    }
}
