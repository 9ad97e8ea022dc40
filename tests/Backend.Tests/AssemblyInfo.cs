using Xunit;

// The tests share one database, the stand-ins and the settings file: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
