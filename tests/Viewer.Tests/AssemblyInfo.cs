using Xunit;

// The viewer's classes talk through the process-wide messenger, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
