using Xunit;

// The tests share the device folders and the program's singletons: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
