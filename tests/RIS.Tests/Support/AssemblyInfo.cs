using Xunit;

// The program keeps its session in singletons (user, data store, shell): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
