// The key that tells the views' items, overlays and calibrations apart is 003's ObjectIdentity
// (a new one is unique); the views name it AnnotationList.
global using AnnotationList = ObjectIdentity;
// An identity (a scene node's, a tool trigger's, a filter set's, a content item's) is 003's
// ObjectIdentity under this name too.
global using FrameInfo = ObjectIdentity;
