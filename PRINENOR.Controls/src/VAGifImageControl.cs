/*
 * An Image that plays an animated GIF loaded from this assembly's embedded resources. Setting
 * GifSource stops any running animation, decodes the named manifest resource, shows its first
 * frame and starts a looping Int32Animation on FrameIndex. Each FrameIndex change then swaps
 * Source to the matching decoded frame, so the animation and the decoder must stay in step.
 * Dispose stops the animation and drops the decoder and animation references.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Reflection;

namespace PRINENOR.Controls
{
    public class VAGifImageControl : System.Windows.Controls.Image, IDisposable
    {
        // Gif File Source
        public static readonly DependencyProperty GifSourceProperty =
            DependencyProperty.Register("GifSource", typeof(string), typeof(VAGifImageControl),
                                        new UIPropertyMetadata(string.Empty,
                                                               new PropertyChangedCallback(GifSourceChanged)));
        /// <summary>
        /// Must be a full manifest resource name in this assembly. If no resource has that name,
        /// the previous decoder and image are kept, but the old animation has already been stopped.
        /// </summary>
        public string GifSource
        {
            get { return (string)GetValue(GifSourceProperty); }
            set { SetValue(GifSourceProperty, value); }
        }

        // Frame Index
        public static readonly DependencyProperty FrameIndexProperty =
            DependencyProperty.Register("FrameIndex", typeof(int), typeof(VAGifImageControl),
                                        new UIPropertyMetadata(0,
                                                               new PropertyChangedCallback(ChangingFrameIndex)));
        /// <summary>
        /// Driven by the animation. The value indexes _Decoder.Frames, so it has to stay below the
        /// current frame count.
        /// </summary>
        public int FrameIndex
        {
            get { return (int)GetValue(FrameIndexProperty); }
            set { SetValue(FrameIndexProperty, value); }
        }

        // Process Frame Index
        private static void ChangingFrameIndex(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            VAGifImageControl vaGifImageControl = obj as VAGifImageControl;
            vaGifImageControl.ChangeFrameIndex((int)ev.NewValue);
        }
        private void ChangeFrameIndex(int index)
        {
            Source = _Decoder.Frames[index];
        }

        private static void GifSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs ev)
        {
            VAGifImageControl vaGifImageControl = obj as VAGifImageControl;
            vaGifImageControl.GifSourceChanged(ev.NewValue.ToString());
        }
        private void GifSourceChanged(string newSource)
        {
            // Removing the old animation from FrameIndex first keeps it from indexing frames of
            // the new decoder.
            if (_Animation != null)
                BeginAnimation(FrameIndexProperty, null);

            Assembly controlsAssembly = Assembly.GetExecutingAssembly();                                                     
            if (controlsAssembly == null)
            {
                return;
            }

           Stream stream =  controlsAssembly.GetManifestResourceStream(newSource);
            if (stream != null)
            {
                _Decoder = new GifBitmapDecoder(stream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);

                Source = _Decoder.Frames[0];

                int countImage = _Decoder.Frames.Count;

                // The duration is frame count / 10 seconds, split into whole seconds and
                // milliseconds. For example, 25 frames gives 2 s plus 500 ms, which is 2.5 s or
                // about 100 ms per frame, running through indexes 0 to 24.
                _Animation = new Int32Animation(0, countImage - 1, new Duration(new System.TimeSpan(0, 0, 0, countImage / 10, (int)(((double)countImage / 10 - countImage / 10) * 1000))));
                _Animation.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;

                BeginAnimation(FrameIndexProperty, _Animation);
            }
        }
        #region Fields
        private GifBitmapDecoder _Decoder;
        private Int32Animation _Animation;
        #endregion
        public void Dispose()
        {
            // Stopping the animation first ends frame updates before the decoder reference is
            // cleared.
            BeginAnimation(FrameIndexProperty, null);
            _Decoder = null;
            _Animation = null;
            System.GC.SuppressFinalize(this);
        }
    }
}
