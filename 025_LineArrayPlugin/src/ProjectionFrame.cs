/*
 * Stores the bitmap, size and three points last given to Draw and exposes them read-only.
 * Invalidated is raised once per Draw call, after all six values are assigned. Before any Draw,
 * every value keeps its default.
 */
using System;


namespace LineArrayPlugin
{
	class ProjectionFrame : ISkin
	{
		readonly AnnotationList id = new AnnotationList();
		public AnnotationList Id
		{
			get { return id; }
		}

		System.Drawing.Bitmap image;
		public System.Drawing.Bitmap Image
		{
			get { return image; }
		}
		public double Height
		{
			get { return height; }
		}
		double height;
		public double Width
		{
			get { return width; }
		}
		double width;
		public Point2D Primary
		{
			get { return primary; }
		}
		Point2D primary;
		public Point2D Secondary
		{
			get { return secondary; }
		}
		Point2D secondary;
		public Point2D Accent
		{
			get { return accent; }
		}
		Point2D accent;
		public void Draw(System.Drawing.Bitmap image, double width, double height, Point2D primary, Point2D secondary, Point2D accent)
		{
			this.image = image;
			this.width = width;
			this.height = height;
			this.primary = primary;
			this.secondary = secondary;
			this.accent = accent;
			// Raising only after every field is set lets handlers read a consistent set of values.
			this.OnInvalidated();
		}
		public event Action Invalidated;
		private void OnInvalidated()
		{
			Action handler;
			handler = this.Invalidated;
			if (handler != null)
			{
				handler();
			}
		}
	}
}
