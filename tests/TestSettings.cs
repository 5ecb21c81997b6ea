using Xunit;

// The entry, the licence client and the indicators keep static state (indicator ids, the
// platform prefix, the licence client), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
