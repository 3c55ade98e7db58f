// The key that tells the views' items, overlays and calibrations apart is 003's ObjectIdentity
// (a new one is unique); the views name it AnnotationList.
global using AnnotationList = ObjectIdentity;
