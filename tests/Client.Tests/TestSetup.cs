using Xunit;

// WinForms controls are created on the test threads: run the test classes one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
