// The tests share one registry and one database folder under the temporary HOME that .ci/run
// gives them, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
