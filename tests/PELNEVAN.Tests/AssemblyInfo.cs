using Xunit;

// Singletons (WSUtils, Common) and WinForms controls: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
