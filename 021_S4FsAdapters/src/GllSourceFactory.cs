namespace S4Fs.Adapters
{
    using System;
    using System.ComponentModel.Composition;
    using s4fs;

    [Export]
    public class GllSourceFactory : ISourceFactory
    {
        private readonly IGllDataReader reader;

        public GllSourceFactory(IGllDataReader fileGllAdapter)
        {
            exin.vtib(fileGllAdapter, "fileGllAdapter");
            this.reader = fileGllAdapter;
        }

        /// <summary>
        /// A request of the wrong file type is the only case that throws; every load problem
        /// becomes a result.
        /// </summary>
        public ILoadResult Create(SourceRequest request)
        {
            if (request.ybii != SourceType.Gll)
            {
                throw new ArgumentException(string.Format("File type should be {0} (but was {1}).", SourceType.Gll, request.ybii));
            }

            IMaybe<SourceData> result;

            try
            {
                result = this.reader.ReadGll(request.ybig.wggp);
            }
            catch (DllNotFoundException)
            {
                return new EvaluationResult(null, LoadStatus.DllNotFound, request.ybig.wggo);
            }
            catch (BadImageFormatException)
            {
                return new EvaluationResult(null, LoadStatus.BadImageFormat, request.ybig.wggo);
            }
            catch (Exception e)
            {
                return new EvaluationResult(null, LoadStatus.UnexpectedError, request.ybig.wggo + "\r\n\r\n" + e.Message);
            }

            // When result.mypk is set, the load is reported as InstantiationFailed.
            if (result.mypk)
            {
                return new EvaluationResult(null, LoadStatus.InstantiationFailed, request.ybig.wggo + "\r\nGenSystem instantiation returned false.");
            }

            return new EvaluationResult(result.mypi, LoadStatus.Success, "");
        }
    }
}
