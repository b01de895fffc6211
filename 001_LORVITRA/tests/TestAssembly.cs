// Mono sometimes loses the dllmap of LORVITRA.dll.config (zlib1.dll -> libz.so.1) when test
// classes running in parallel load LORVITRA.dll at the same moment, so the tests run one at a
// time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
