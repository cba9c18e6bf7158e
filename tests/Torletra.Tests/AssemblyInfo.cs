using Xunit;

// The core keeps its state in statics (client config, logger, analytics client): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
