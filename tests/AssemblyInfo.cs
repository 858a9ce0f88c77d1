// The engine stand-in is one static world, as a Unity player is: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
