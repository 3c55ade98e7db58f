/*
 * Keeps a filter preview for the model's current workspace item in sync with that item. On each
 * Reloaded event it moves its Updated2 subscription to the new item and rebuilds the controller,
 * carrying over the old controller's aasj state. When there is no item it sets oarj and disposes
 * the controller. An Updated2 event flagged exactly Lock rebuilds the controller the same way.
 * RenderPreview is independent of this state: it builds its own controller for a view index and
 * draws into a new bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Geometry;

namespace LineArrayPlugin
{
    /// <summary>
    /// Hosts the filter preview of the current workspace item and renders filter previews as images.
    /// </summary>
    internal class FilterPreviewHost
    {
        private readonly ProjectModel model;

        private readonly IPreviewView view;

        private IWorkspaceItem current;

        private FilterController controller;

        private FilterCache filterCache = new FilterCache(new ChannelLayoutImpl());

        public FilterPreviewHost(ProjectModel model)
        {
            this.model = model;
            view = (IPreviewView)ServiceLocator.riwg().pohv(typeof(IPreviewView));
            // The subscription lasts until Detach is called.
            this.model.Reloaded += OnReloaded;
        }

        public object GetPreviewView()
        {
            return view.odkp();
        }

        public void Detach()
        {
            model.Reloaded -= OnReloaded;
        }

        internal Bitmap RenderPreview(int index, int width, int height)
        {
            // This controller is separate from the hosted one and starts with no carried-over
            // state.
            FilterController previewController = new FilterController(model.Views[index].Surface.Palette, ServiceLocator.zu(), ServiceLocator.zv(), ThemeManager.ActiveTheme, new DefaultFilterOptions(), null, false);

            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            // The bitmap is cleared to opaque white before drawing.
            graphics.Clear(Color.FromArgb(255, 255, 255));

            // The legend is given the loaded themes and set to the first theme name in that list.
            LegendOptions legend = new LegendOptions();
            legend.jram(ThemeManager.LoadFirstTheme());
            IEnumerator<string> themes = legend.jram().GetEnumerator();
            themes.MoveNext();
            string firstTheme = themes.Current;
            legend.jran(firstTheme);

            previewController.keom(graphics, width, height, (ThemeResources)legend);
            return bitmap;
        }

        private void OnItemUpdated(object sender, ChangeEventArgs e)
        {
            // The flags must equal Lock exactly; a Lock flag combined with other flags does not
            // match.
            if (e.Flags == ChangeFlags.Lock)
            {
                FilterState2 state = null;
                if (controller != null)
                {
                    state = controller.aasj;
                    controller.Dispose();
                }

                // The new controller keeps the old one's aasj state, and it is created only after
                // the old controller is disposed.
                controller = new FilterController(current.Surface.Palette, ServiceLocator.zu(), ServiceLocator.zv(), ThemeManager.ActiveTheme, new DefaultFilterOptions(), state, false);
                view.odko(controller.keom());
            }
        }

        private void OnReloaded(object sender, EventArgs e)
        {
            // Reloading onto the same item, including null to null, keeps the current subscription
            // and controller.
            if (current == model.Workspace)
            {
                return;
            }

            // The handler is removed from the old item first, so a replaced item no longer
            // triggers rebuilds.
            if (current != null)
            {
                current.Updated2 -= OnItemUpdated;
            }

            current = model.Workspace;

            if (current != null)
            {
                current.Updated2 += OnItemUpdated;
            }

            // With no workspace item the controller is disposed and cleared, so the next item
            // starts with no carried-over state.
            if (current == null)
            {
                view.oarj = true;
                if (controller != null)
                {
                    controller.Dispose();
                    controller = null;
                }
            }
            else
            {
                view.oarj = false;

                FilterState2 state = null;
                if (controller != null)
                {
                    state = controller.aasj;
                    controller.Dispose();
                }

                controller = new FilterController(current.Surface.Palette, ServiceLocator.zu(), ServiceLocator.zv(), ThemeManager.ActiveTheme, new DefaultFilterOptions(), state, false);
                view.odko(controller.keom());
            }
        }
    }
}
