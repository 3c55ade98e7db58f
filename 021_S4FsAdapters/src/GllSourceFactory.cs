/*
 * Turns a GLL file bundle into a load result by passing the primary file's bytes to the injected
 * reader. Failures are reported in the returned status rather than thrown, and each one carries
 * the file name in its message; only a bundle of another kind throws.
 */
namespace S4Fs.Adapters
{
    using System;
    using System.ComponentModel.Composition;
    using s4fs;
    using SourceRequest = SpeakerBundles.IFileBundle;
    using SourceType = SpeakerBundles.DataType;

    [Export]
    public class GllSourceFactory : ISourceFactory
    {
        private readonly IGllDataReader reader;

        public GllSourceFactory(IGllDataReader fileGllAdapter)
        {
            ArgumentGuard.NotNull(fileGllAdapter, "fileGllAdapter");
            this.reader = fileGllAdapter;
        }

        public ILoadResult Create(SourceRequest request)
        {
            // This check runs before the try block, so a wrong kind escapes as an exception
            // instead of becoming a status.
            if (request.Kind != SourceType.Gll)
            {
                throw new ArgumentException(string.Format("File type should be {0} (but was {1}).", SourceType.Gll, request.Kind));
            }

            IMaybe<SourceData> result;

            try
            {
                result = this.reader.ReadGll(request.PrimaryFile.Content);
            }
            catch (DllNotFoundException)
            {
                return new EvaluationResult(null, LoadStatus.DllNotFound, request.PrimaryFile.Name);
            }
            catch (BadImageFormatException)
            {
                return new EvaluationResult(null, LoadStatus.BadImageFormat, request.PrimaryFile.Name);
            }
            catch (Exception e)
            {
                // Any other exception becomes UnexpectedError, with a blank line between the file
                // name and the exception message.
                return new EvaluationResult(null, LoadStatus.UnexpectedError, request.PrimaryFile.Name + "\r\n\r\n" + e.Message);
            }

            // A read that completed but whose Maybe has mypk set yields InstantiationFailed with
            // no source.
            if (result.mypk)
            {
                return new EvaluationResult(null, LoadStatus.InstantiationFailed, request.PrimaryFile.Name + "\r\nGenSystem instantiation returned false.");
            }

            return new EvaluationResult(result.mypi, LoadStatus.Success, "");
        }
    }
}
