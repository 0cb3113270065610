using Xunit;

// Tests run one at a time: later tests share one phone stand-in.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
