using Xunit;

// The WinForms tests share Mono's one UI toolkit, so the tests run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
