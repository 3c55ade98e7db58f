// A layer of the scene as 026's layout reads it is 005's GraphicNodeBase (GraphicNode gives it).
global using NodeSource = GraphicNodeBase;
