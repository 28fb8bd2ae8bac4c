using Xunit;

// The stand-ins are static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
