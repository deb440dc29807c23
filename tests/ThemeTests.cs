using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using BatteryBar.Utilities;
using BatteryBar.Utilities.Batteries;
using BatteryBar.Utilities.Controls;
using BatteryBar.Utilities.Controls.PopupControl;
using BatteryBar.Utilities.Controls.Themes;
using BatteryBar.Utilities.Settings;
using Xunit;

namespace BatteryBar.Tests
{
    [Collection("Program")]
    public class ThemeTests
    {
        private static Bitmap Render(ThemedButton button, ThemeState state, DisplayState display = DisplayState.None)
        {
            button.ThemeState = state;
            button.DisplayState = display;
            return (Bitmap)button.Image.Clone();
        }

        private static bool Same(Bitmap a, Bitmap b)
        {
            for (int x = 0; x < a.Width; x++)
                for (int y = 0; y < a.Height; y++)
                    if (a.GetPixel(x, y) != b.GetPixel(x, y))
                        return false;
            return true;
        }

        /// <summary>
        /// A theme folder with a one-state theme whose back tile is one solid colour.
        /// </summary>
        private static string WriteTheme(string name, string states)
        {
            string folder = Path.Combine(ThemeManager.ThemesPath, name);
            Directory.CreateDirectory(folder);
            using (Bitmap tile = new Bitmap(2, 2))
            {
                using (Graphics g = Graphics.FromImage(tile))
                    g.Clear(Color.FromArgb(255, 200, 0, 200));
                tile.Save(Path.Combine(folder, "back.png"), ImageFormat.Png);
            }
            string file = Path.Combine(folder, name + ".xml");
            File.WriteAllText(file, "<Theme><Name>" + name + "</Name><Author>Tests</Author><Description>d</Description><Date>2024-01-01</Date><Version>1.2</Version><States>"
                + states + "</States></Theme>");
            return file;
        }

        [Fact]
        public void TheMeterDrawsEachStateWithItsText()
        {
            using (ThemedButton button = new ThemedButton())
            {
                button.Size = new Size(100, 30);
                button.Percent = new Percent(45);
                button.Text = "3:16";
                ThemeState[] states = { ThemeState.Default, ThemeState.Discharging, ThemeState.LowBattery, ThemeState.CriticalBattery, ThemeState.Charging };
                Bitmap[] images = Array.ConvertAll(states, s => Render(button, s));
                for (int i = 0; i < images.Length; i++)
                    for (int j = i + 1; j < images.Length; j++)
                        Assert.False(Same(images[i], images[j]), states[i] + " looks like " + states[j]);

                Assert.False(Same(images[1], Render(button, ThemeState.Discharging, DisplayState.Pressed)));
                button.Text = string.Empty;
                Assert.False(Same(images[1], Render(button, ThemeState.Discharging)));

                // A new percent alone repaints the meter on screen.
                using (Form host = new Form())
                {
                    host.Controls.Add(button);
                    host.Show();
                    int paints = 0;
                    button.Paint += delegate { paints++; };
                    button.Percent = new Percent(80);
                    Assert.NotEqual(0, paints);
                }
            }
        }

        [Fact]
        public void ThemeFilesAreListedChosenRememberedAndABrokenOneKeepsThePrevious()
        {
            string file = WriteTheme("Purple", "<Default><BackColor>255,255,255</BackColor><BackTile><Center>back.png</Center></BackTile><FrontTile><Margin>0</Margin></FrontTile></Default>");
            string broken = Path.Combine(ThemeManager.ThemesPath, "Broken.xml");
            File.WriteAllText(broken, "<Theme><States><Default>");
            try
            {
                ThemeInfo purple = ThemeManager.GetInstalledThemes().Find(t => t.Name == "Purple");
                Assert.NotNull(purple);
                Assert.Equal(new Version(1, 2), purple.Version);
                Assert.Null(ThemeManager.GetInstalledThemes()[0].ThemeFilename);

                ThemeManager.CurrentTheme = purple;
                Setting.Load();
                Assert.Equal(purple, ThemeManager.CurrentTheme);

                using (ThemedButton button = new ThemedButton())
                {
                    button.Size = new Size(60, 20);
                    button.ThemeFilename = ThemeManager.CurrentTheme.ThemeFilename;
                    Color pixel = ((Bitmap)button.Image).GetPixel(5, 5);
                    Assert.True(pixel.R > 150 && pixel.B > 150 && pixel.G < 50 && pixel.A > 100, pixel.ToString());

                    Assert.ThrowsAny<Exception>(() => button.ThemeFilename = broken);
                    Assert.Equal(file, button.ThemeFilename);
                }
            }
            finally
            {
                ThemeManager.CurrentTheme = null;
                File.Delete(broken);
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        [Fact]
        public void AStateTheThemeLacksFallsBackToItsDefault()
        {
            string file = WriteTheme("OneState", "<Default><BackTile><Center>back.png</Center></BackTile><FrontTile><Margin>0</Margin></FrontTile></Default>");
            try
            {
                using (ThemedButton button = new ThemedButton())
                {
                    button.Size = new Size(40, 20);
                    button.ThemeFilename = file;
                    Assert.True(Same(Render(button, ThemeState.Default), Render(button, ThemeState.CriticalBattery)));
                }
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(file), true);
            }
        }

        [Fact]
        public void BoxTilesStretchTheCenterAndKeepCornersAndBorders()
        {
            Func<Color, int, int, Tile> tile = (c, w, h) =>
            {
                Bitmap b = new Bitmap(w, h);
                using (Graphics g = Graphics.FromImage(b))
                    g.Clear(c);
                return new Tile(b);
            };
            using (ThemedButton parent = new ThemedButton())
            {
                BoxTile box = new BoxTile(null);
                box.Size = new Size(20, 10);
                box.Center = tile(Color.Blue, 1, 1);
                box.CornerTopLeft = tile(Color.Red, 3, 3);
                box.LeftBorder = tile(Color.Green, 3, 1);
                box.TopBorder = tile(Color.Yellow, 1, 2);
                box.Margin = new Padding(1);

                Assert.Equal(new Padding(3, 2, 0, 0), box.BorderSize);
                Bitmap image = box.Image;
                Assert.Equal(new Size(20, 10), image.Size);
                Assert.Equal(0, image.GetPixel(0, 0).A);
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(1, 1).ToArgb());
                Assert.Equal(Color.Green.ToArgb(), image.GetPixel(1, 6).ToArgb());
                Color top = image.GetPixel(10, 1);
                Assert.True(top.R > 200 && top.G > 200 && top.B < 50, top.ToString());
                Color center = image.GetPixel(10, 6);
                Assert.True(center.B > 200 && center.R < 50 && center.G < 50 && center.A > 100, center.ToString());
            }
        }

        [Fact]
        public void TheStatusPopupShowsTheBatteryNextToItsOwner()
        {
            BatteryUpdateStatus status = TestBattery.Set(TestBattery.Discharging);
            using (Form owner = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(120, 40) })
            {
                owner.Show();
                BatteryStatusDisplay display = new BatteryStatusDisplay();
                display.Title = "BatteryBar";
                display.CombinedBatteryUpdateStatus = status;
                display.AdjustSize();
                Assert.Contains(display.Lines, l => l[1] == "31000 mWh / 45000 mWh");
                Assert.Contains(display.Lines, l => l[0] == "Percent Full" && l[1] == status.Percent.ToString());
                Assert.True(display.Width > 100 && display.Height > 100);

                Popup popup = new Popup(display);
                popup.Size = display.Size;
                popup.Show(owner);
                Ui.Pump(200);
                Assert.True(popup.Visible);
                Assert.Equal(owner.RectangleToScreen(owner.ClientRectangle).Bottom, popup.Top);
                popup.Close();
                popup.Dispose();

                display.CombinedBatteryUpdateStatus = TestBattery.Set(string.Empty);
                Assert.Equal("<< No batteries detected >>", display.Lines[0][0]);
                display.Dispose();
            }
        }

        [Fact]
        public void NotificationsOpenAndCloseFromTheirIcon()
        {
            LowBatteryPopup body = new LowBatteryPopup();
            body.Title("Title");
            body.Message("Message");
            Popup popup = Notification.Show(body);
            Ui.Pump(200);
            Ui.AssertNotice(popup, body);

            Click(FindControl<TriStateIcon>(body));
            Ui.Pump(200);
            Assert.False(popup.Visible);
            popup.Dispose();

            // Every handler of the confirm button runs.
            int confirmed = 0;
            LowBatteryPopup asking = new LowBatteryPopup();
            asking.AddConfirmClicked(delegate { System.Threading.Interlocked.Increment(ref confirmed); });
            asking.AddConfirmClicked(delegate { System.Threading.Interlocked.Increment(ref confirmed); });
            Click(Reflect.Field<Button>(asking, "confirmButton"));
            Ui.PumpUntil(() => confirmed == 2);
            Assert.Equal(2, confirmed);
            asking.Dispose();
        }

        internal static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        internal static T FindControl<T>(Control root) where T : Control
        {
            if (root == null)
                return null;
            if (root is T)
                return (T)root;
            foreach (Control child in root.Controls)
            {
                T found = FindControl<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
