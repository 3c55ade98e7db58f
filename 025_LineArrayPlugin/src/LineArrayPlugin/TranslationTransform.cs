// The shift of a frame (DefaultSolver.Translation) under the name the plugins' position adapter
// reads it by.
global using TranslationTransform = LineArrayPlugin.DefaultSolver.SolverTranslation;
