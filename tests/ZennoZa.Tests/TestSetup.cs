using Xunit;

// The program keeps its session in static GlobalSettings and works in one folder beside the
// executable, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
