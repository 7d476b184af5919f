using Xunit;

// The tests share Windows Forms windows and the UI Automation stand-in's handlers: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
