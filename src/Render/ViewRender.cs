/*
 * Xamarin.Forms layouts and views extended with text properties and a public delegate field whose
 * handler receives a callback taking a byte array; nothing here assigns or invokes these
 * delegates.
 */
using System;
using Xamarin.Forms;

namespace torsaTro.Render
{
    public class ViewRender : StackLayout
    {
        public string text { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// Each class nests its own DrawImageHandler, so these delegate types are distinct and one
        /// class's handler won't assign directly to another's field.
        /// </summary>
        public delegate void DrawImageHandler(Action<byte[]> action);
        public DrawImageHandler OnDrawing;

    }
    public class View1 : ContentView
    {
        public delegate void DrawImageHandler(Action<byte[]> action);
        public DrawImageHandler OnDrawing;


    }
    public class RenderEntry : Entry
    {
        
    }

    public class RenderGrid : Grid
    {
        public string text { get; set; }
       
        public delegate void DrawImageHandler(Action<byte[]> action);
       
        public DrawImageHandler OnDrawing;

    }
    class RenderPicker
    {
    }


    public class RenderStack : StackLayout
    {
        public string text { get; set; }

        public delegate void DrawImageHandler(Action<byte[]> action);

        public DrawImageHandler OnDrawing;
    }

    public class StackLayoutRenderShare :StackLayout
    {
        public delegate void DrawImageHandler(Action<byte[]> action);
        /// <summary>
        /// Named onDrawing, lowercase, unlike the OnDrawing fields elsewhere.
        /// </summary>
        public DrawImageHandler onDrawing;
    }
}
