/*
 * Plays a timed sequence of light key frames on a dispatcher timer. Each HueKeyFrame carries a
 * light index, colour, brightness and an offset from the start, and every 250 ms the tick handler
 * sends each frame whose offset has passed through UpdateLight exactly once. AnimateLights and
 * RunReset record the start time and start the timer. The first tick that finds no frame pending
 * stops the timer and clears the completion flags so the list can play again. CloseEncounter and
 * Reset each replace the shared HueAnimation list, so whichever ran last is what AnimateLights
 * plays.
 */
using GalaSoft.MvvmLight.Command;
using Hue_Demo_PCL.Models;
using Hue_Demo_PCL.ViewModels;
using System;
using System.Diagnostics;
using Windows.UI.Xaml;

namespace Hue_Demo_Phone.ViewModels
{
    public class HueClientAnimateViewModel : HueAnimationViewModel
    {
        /// <summary>
        /// Polled rather than scheduled per frame, so a frame fires on the first tick after its
        /// offset and can lag it by up to about one interval.
        /// </summary>
        private DispatcherTimer _animationTimer;
        /// <summary>
        /// ProcessAnimationFrame measures every ChangeTime against the time elapsed since this
        /// value, so it must be set before the timer starts.
        /// </summary>
        private DateTime _startTime;
        private RelayCommand _animateLights;

        public HueClientAnimateViewModel()
        {

            _animationTimer = new DispatcherTimer();
            // ChangeTime values finer than 250 ms are effectively rounded up to the next tick.
            _animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            _animationTimer.Tick += _animationTimer_WinTick;

            // Loads the default sequence so AnimateLights has frames to play before anything else
            // is set up.
            CloseEncounter();


        }

        void _animationTimer_WinTick(object sender, object e)
        {
            ProcessAnimationFrame();
        }

        private void _animationTimer_WPTick(object sender, EventArgs e)
        {
            ProcessAnimationFrame();
        }

        void ProcessAnimationFrame()
        {
            // For example, on the tick about 1.25 s in, the 1.2 s frames fire (light 2 bright,
            // light 1 dim), while the 2.3 s frames wait.
            var diffTime = DateTime.Now - _startTime;
            bool isAllDone = true;
            foreach (HueKeyFrame hk in this.HueAnimation)
            {
                if (!hk.IsComplete)
                {
                    // Strict comparison: a frame whose ChangeTime equals the elapsed time waits
                    // for the next tick.
                    if (hk.ChangeTime < diffTime)
                    {
                        hk.UpdateHueSat();
                        this.UpdateLight(hk);
                        Debug.WriteLine("Light Change: " + hk.Index);

                        // Later ticks skip completed frames, so each frame is sent only once per
                        // run.
                        hk.IsComplete = true;
                    }
                    // Also set for a frame fired on this tick, so the timer stops one tick after
                    // the last frame, around 8.5 s for the default sequence whose last frame is at
                    // 8.2 s.
                    isAllDone = false;
                }
            }

            if (isAllDone)
            {
                this.IsAnimating = false;
                _animationTimer.Stop();
                // Clearing the flags after stopping lets the next start replay the same list from
                // the beginning.
                ResetAnimation();
            }

        }

        void ResetAnimation()
        {
            foreach (HueKeyFrame hk in HueAnimation)
            {
                hk.IsComplete = false;
            }
        }




        public RelayCommand AnimateLights
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return _animateLights ??
                    (_animateLights = new RelayCommand(
                        () =>
                        {
                            // Ignores a start while a run is in progress, so _startTime is not
                            // moved mid-run.
                            if (IsAnimating)
                                return;

                            _startTime = DateTime.Now;
                            _animationTimer.Start();

                        },
                        () =>
                        {
                            return !IsAnimating;
                        }));
            }
        }

        public void SetCloseEncounters()
        {
            CloseEncounter();
        }

        void CloseEncounter()
        {
            // Clears first so repeated calls do not stack duplicate frames.
            this.HueAnimation.Clear();
            // Each light comes on at brightness 250 and dims to 20 when the next one lights: light
            // 1 at 0.1 s to 1.2 s, light 2 at 1.2 s to 2.3 s, light 3 at 2.3 s to 3.5 s, light 1
            // again at 3.5 s to 4.8 s, light 2 again at 4.8 s to 8.2 s.
            HueKeyFrame hk1 = new HueKeyFrame()
            {
                Red = 250,
                Green = 0,
                Blue = 0,
                Brightness = 250,
                Index = 1,
                ChangeTime = new TimeSpan(0, 0, 0, 0, 100),
                IsOn = true
            };

            // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so this
            // is 1.2 s.
            HueKeyFrame hk2 = new HueKeyFrame()
            {
                Red = 0,
                Green = 250,
                Blue = 0,
                Brightness = 250,
                Index = 2,
                ChangeTime = new TimeSpan(0, 0, 0, 1, 200),
                IsOn = true
            };


            HueKeyFrame hk11 = new HueKeyFrame()
            {
                Red = 250,
                Green = 0,
                Blue = 0,
                Brightness = 20,
                Index = 1,
                ChangeTime = new TimeSpan(0, 0, 0, 1, 200),
                IsOn = true
            };


            HueKeyFrame hk3 = new HueKeyFrame()
            {
                Red = 250,
                Green = 0,
                Blue = 250,
                Brightness = 250,
                Index = 3,
                ChangeTime = new TimeSpan(0, 0, 0, 2, 300),
                IsOn = true
            };

            HueKeyFrame hk22 = new HueKeyFrame()
            {
                Red = 0,
                Green = 250,
                Blue = 0,
                Brightness = 20,
                Index = 2,
                ChangeTime = new TimeSpan(0, 0, 0, 2, 300),
                IsOn = true
            };

            HueKeyFrame hk4 = new HueKeyFrame()
            {
                Red = 250,
                Green = 250,
                Blue = 0,
                Brightness = 250,
                Index = 1,
                ChangeTime = new TimeSpan(0, 0, 0, 3, 500),
                IsOn = true
            };

            HueKeyFrame hk33 = new HueKeyFrame()
            {
                Red = 250,
                Green = 0,
                Blue = 250,
                Brightness = 20,
                Index = 3,
                ChangeTime = new TimeSpan(0, 0, 0, 3, 500),
                IsOn = true
            };

            HueKeyFrame hk5 = new HueKeyFrame()
            {
                Red = 0,
                Green = 0,
                Blue = 250,
                Brightness = 250,
                Index = 2,
                ChangeTime = new TimeSpan(0, 0, 0, 4, 800),
                IsOn = true
            };

            HueKeyFrame hk44 = new HueKeyFrame()
            {
                Red = 250,
                Green = 250,
                Blue = 0,
                Brightness = 20,
                Index = 1,
                ChangeTime = new TimeSpan(0, 0, 0, 4, 800),
                IsOn = true
            };


            HueKeyFrame hk55 = new HueKeyFrame()
            {
                Red = 0,
                Green = 0,
                Blue = 250,
                Brightness = 20,
                Index = 2,
                ChangeTime = new TimeSpan(0, 0, 0, 8, 200),
                IsOn = true
            };



            this.HueAnimation.Add(hk1);
            this.HueAnimation.Add(hk2);
            this.HueAnimation.Add(hk3);
            this.HueAnimation.Add(hk4);
            this.HueAnimation.Add(hk5);
            this.HueAnimation.Add(hk44);
            this.HueAnimation.Add(hk55);

            // Each dim frame is added after the bright frame sharing its time, so within one tick
            // the next light is sent before the previous one dims.
            this.HueAnimation.Add(hk11);
            this.HueAnimation.Add(hk22);
            this.HueAnimation.Add(hk33);

        }

        public void RunReset()
        {
            // Replaces the loaded sequence, so a later AnimateLights replays these frames until
            // SetCloseEncounters reloads the default.
            Reset();
            // Unlike AnimateLights, this does not check IsAnimating and always restarts the clock.
            _startTime = DateTime.Now;
            _animationTimer.Start();
        }

        void Reset()
        {
            HueAnimation.Clear();

            // All three lights get zero colour at brightness 10, due on the first tick.
            HueKeyFrame hk1 = new HueKeyFrame()
            {
                Red = 0,
                Green = 0,
                Blue = 0,
                Brightness = 10,
                Index = 1,
                ChangeTime = new TimeSpan(0, 0, 0, 0, 100),
                IsOn = true
            };

            HueKeyFrame hk2 = new HueKeyFrame()
            {
                Red = 0,
                Green = 0,
                Blue = 0,
                Brightness = 10,
                Index = 2,
                ChangeTime = new TimeSpan(0, 0, 0, 0, 100),
                IsOn = true
            };


            HueKeyFrame hk3 = new HueKeyFrame()
            {
                Red = 0,
                Green = 0,
                Blue = 0,
                Brightness = 10,
                Index = 3,
                ChangeTime = new TimeSpan(0, 0, 0, 0, 100),
                IsOn = true
            };

            this.HueAnimation.Add(hk1);
            this.HueAnimation.Add(hk2);
            this.HueAnimation.Add(hk3);
        }


    }
}
