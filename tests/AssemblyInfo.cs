using Xunit;

// The game keeps its state in statics (GlobalVariables, PhotonNetwork, singletons): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
