/*
 * Plain holder pairing a Bitmap with a title string, using Java-style getter and setter methods
 * instead of C# properties. It stores the references exactly as passed, with no copying, loading
 * or checking of either value.
 */
using System;

using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.InputMethods;

namespace App2
{
    /// <summary>
    /// An image item with a title.
    /// </summary>
    public class ImageItem
    {
        private Bitmap image;
        private String title;

        public ImageItem(Bitmap image, String title)
        {
            this.image = image;
            this.title = title;
        }

        public Bitmap getImage()
        {
            return image;
        }

        public void setImage(Bitmap image)
        {
            this.image = image;
        }

        public String getTitle()
        {
            return title;
        }

        public void setTitle(String title)
        {
            this.title = title;
        }
    }
}
