using Xunit;

// The game keeps static state (Messenger, managers, the engine stand-in's scene), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
