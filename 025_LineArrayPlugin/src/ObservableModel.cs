/*
 * Mutable model in which setting Position, Elements, Barriers, Data or Tag stores the value and
 * raises Changed, even when the value is the same.
 */
using System;


namespace LineArrayPlugin
{
	class ObservableModel : IContentItem
	{
		Point2D position;
		public Point2D Position
		{
			get { return position; }
			set 
			{ 
				position = value;
				OnChanged();
			}
		}
		AnnotationList elements;
		public AnnotationList Elements
		{
			get { return elements; }
			set 
			{ 
				elements = value;
				OnChanged();
			}
		}
		AnnotationList barriers;
		public AnnotationList Barriers
		{
			get { return barriers; }
			set 
			{ 
				barriers = value;
				OnChanged();
			}
		}
		/// <summary>
		/// Content is one fixed list instance, so edits to its contents raise no Changed.
		/// </summary>
		readonly AnnotationList content = new AnnotationList();
		public AnnotationList Content
		{
			get { return content; }
		}
		object data;
		public object Data
		{
			get { return data; }
			set 
			{ 
				data = value;
				OnChanged();
			}
		}
		object tag;
		public object Tag
		{
			get { return tag; }
			set 
			{ 
				tag = value;
				OnChanged();
			}
		}
		public event Action Changed;

		private void OnChanged()
		{
			Action handler;
			// Copying the delegate first means a handler removed between the null check and the
			// call cannot cause a null invocation.
			handler = this.Changed;
			if (handler != null)
			{
				handler();
			}
		}
	}
}
