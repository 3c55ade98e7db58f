/*
 * Builds one ZoneVisualGroup for each container it is given, passing on the selected-object source
 * and the factories it holds. The constructor and Write both use EnsureNotNull, so a null argument
 * throws ArgumentNullException before any visual is built.
 */
using System;

namespace LineArrayPlugin
{
  /// <summary>
  /// Visu factory for the audience zones of a container.
  /// </summary>
  internal class SelectedObjectVisuFactory : IWireWriter<IItemContainer>
  {
    private readonly IObjectCollection selectedObject;
    private readonly IEndpointReader brokenRulesFactory;
    private readonly IEndpointBuilder selectedZoneProfileFactory;
    private readonly IEndpointResolver unselectedZoneProfileFactory;
    private readonly IEndpointSource unselectedAreaFactory;
    private readonly IEndpointMaker selectedAreaFactory;
    private readonly IEndpointFactory endpointFactory;

    public SelectedObjectVisuFactory(IObjectCollection selectedObject, IEndpointBuilder selectedZoneProfileFactory, IEndpointResolver unselectedZoneProfileFactory, IEndpointReader brokenRulesFactory, IEndpointSource unselectedAreaFactory, IEndpointMaker selectedAreaFactory, IEndpointFactory endpointFactory)
    {
      // Six of the seven dependencies are checked here; endpointFactory is stored as given.
      this.EnsureNotNull(selectedObject, "cannot create with null selected obejct.");
      this.EnsureNotNull(selectedZoneProfileFactory, "cannot create with null audience zone profile of selected zone visu factory.");
      this.EnsureNotNull(unselectedZoneProfileFactory, "cannot create with null audience zone profile of unselected zone visu factory.");
      this.EnsureNotNull(brokenRulesFactory, "cannot create with null broken cossing rules visu factory.");
      this.EnsureNotNull(unselectedAreaFactory, "cannot create with null AudienceAreaInUnselectedZoneVisuFactory.");
      this.EnsureNotNull(selectedAreaFactory, "cannot create with null IAudienceAreaInSelectedZoneVisuFactory.");

      this.selectedObject = selectedObject;
      this.selectedZoneProfileFactory = selectedZoneProfileFactory;
      this.unselectedZoneProfileFactory = unselectedZoneProfileFactory;
      this.brokenRulesFactory = brokenRulesFactory;
      this.unselectedAreaFactory = unselectedAreaFactory;
      this.selectedAreaFactory = selectedAreaFactory;
      this.endpointFactory = endpointFactory;
    }

    public ElementVisuBase Write(IItemContainer container)
    {
      this.EnsureNotNull(container, "cannot create for null reference.");
      // Every call builds a new group and nothing is cached, so calling Write twice for one
      // container gives two independent visuals.
      return new ZoneVisualGroup(container, this.selectedObject, this.selectedZoneProfileFactory, this.unselectedZoneProfileFactory, this.brokenRulesFactory, this.unselectedAreaFactory, this.selectedAreaFactory, this.endpointFactory);
    }

    private void EnsureNotNull(object value, string message)
    {
      // The message goes to the single-string ArgumentNullException constructor, which treats it
      // as the parameter name, so the text appears as ParamName.
      if (value == null) throw new ArgumentNullException(message);
    }
  }
}
