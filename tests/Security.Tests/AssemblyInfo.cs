using Xunit;

// The parts keep their settings in one user folder and one registry: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
