/*
 * Immutable ILoadResult that pairs a source, wrapped in a Maybe, with a load status and a message;
 * leaving out the last two arguments describes a success with an empty message.
 */
namespace S4Fs.Adapters
{
    using s4fs;

    public class EvaluationResult : ILoadResult
    {
        private readonly IMaybe<SourceData> system;
        private readonly LoadStatus state;
        private readonly string message;

        public EvaluationResult(SourceData system, LoadStatus state = LoadStatus.Success, string message = "")
        {
            this.system = new Maybe<SourceData>(system);
            this.state = state;
            this.message = message;
        }

        public IMaybe<SourceData> Instance { get { return this.system; } }

        public LoadStatus Status { get { return this.state; } }

        public string Message { get { return this.message; } }
    }
}
