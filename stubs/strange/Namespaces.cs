// Stand-in for the StrangeIoC namespaces that src/ names in usings but takes no type from (the library is not available here).
namespace strange.extensions.implicitBind.api { internal static class Marker { } }
namespace strange.extensions.implicitBind.impl { internal static class Marker { } }
namespace strange.extensions.sequencer.api { internal static class Marker { } }
namespace strange.extensions.sequencer.impl { internal static class Marker { } }
namespace strange.extensions.promise.api { internal static class Marker { } }
namespace strange.extensions.signal.impl { internal static class Marker { } }
