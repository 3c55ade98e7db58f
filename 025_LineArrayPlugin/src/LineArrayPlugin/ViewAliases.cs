// The factory a label selection view is made with (QueryViewFactory hands it to
// LabelSelectionView) is Geometry.nggw.
global using ILabelSelectionViewFactory = Geometry.nggw;
// A choice of an input configuration (InputConfiguration.Choices) is a ChoiceDefinition.
global using InputChoice = LineArrayPlugin.ChoiceDefinition;
