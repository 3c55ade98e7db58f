// The scene's object identity (026 calls it ItemKey) is 003's ObjectIdentity under this name.
global using ObjectId = ObjectIdentity;
