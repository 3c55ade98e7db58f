using System;

namespace LineArrayPlugin
{
	/// <summary>
	/// A data object providing a value taken from the project's canvas.
	/// </summary>
	internal class ProjectDataObject : DataObjectBase, IValueSource2, IChangeNotifier
	{
		private readonly IDocumentContext project;

		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectDataObject"/> class.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <exception cref="ArgumentNullException">
		/// <para><paramref name="project"/> is <see langword="null"/>.</para>
		/// </exception>
		public ProjectDataObject(IDocumentContext project) : base(S4.ObjectModel.Interfaces.DataObjectType.ToolTrace)
		{
			// Rejected here so that Value never has to deal with a missing project.
			if (project == null)
			{
				throw new ArgumentNullException("project");
			}

			this.project = project;
		}

		/// <summary>
		/// Gets the value taken from the project.
		/// </summary>
		/// <value>
		/// The value taken from the project.
		/// </value>
		public ExecutionContext Value
		{
			get
			{
				// Read through the canvas on every get and never cached, so it follows the current
				// project.
				return project.Canvas.pwvy.EndOffset;
			}
		}
	}
}
