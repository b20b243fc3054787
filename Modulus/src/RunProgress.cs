/*
 * Paints a wizard run's progress over a background bitmap as page titles, sub-titles and
 * sub-values, with a gradient trail that ends in a bullet. Entries up to the active page's
 * SubPageIndex are white and the rest are black. DrawList sets trailEnd while laying out text, so
 * OnPaint must call it before DrawTrail.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

using UIControls;
using Modulus96.Instrument;

#endregion

namespace Modulus
{
	public class RunProgress : Control
	{
		private const int		listLeft		= 25;
		private const int		subListLeft		= listLeft + 16;
		private const int		listTop			= 15;
		private const int		trailOffset		= 4;
		private const int		trailTop		= listTop + trailOffset;
		private const int		trailLeft		= 6;
		private const int		trailWidth		= 16;
		private const int		trailStep		= 5;
		private const int		mediumGap		= 22;
		private const int		smallGap		= 12;

		private Bitmap			progressArt;
		private Bitmap			trailBullet;
		/// <summary>
		/// Keeps its previous value when a paint finds no active page.
		/// </summary>
		private int				trailEnd		= 400;
		private ArrayList		wizPages;

		private Color			trailStart;

		public RunProgress(ArrayList wizPages, String backArt)
		{
			this.wizPages = wizPages;
			progressArt = new Bitmap(Resource.ResourceImage(backArt));
			// The trail fades from the background pixel at (15, 50) towards white.
			trailStart = progressArt.GetPixel(listTop, 50);
			this.Location = new Point(0, 0);
		   this.Size = progressArt.Size;
		   trailBullet = new Bitmap(Resource.ResourceImage("WizProgressBullet.png"));
		   this.MouseDown += RunProgress_MouseDown;
		}

		override protected void OnPaint (PaintEventArgs e)
		{
			e.Graphics.DrawImage(progressArt, 0, 0);
			DrawList(e.Graphics);
			DrawTrail(e.Graphics);
		}

		// Draw Step Tests list
		private void DrawList(Graphics g)
		{
			int currentTop = listTop;
			Brush brush;
			// True only for pages listed before the active one, and passed on to GetSubTitles.
			bool setTrail = true;

			foreach (WizardPage page in wizPages)
			{
				if(page.Active == true)
				{
					brush = Guide.White;
					setTrail = false;
					trailEnd = currentTop+ trailOffset;
				}
				else
				brush = Guide.Black;

				g.DrawString(page.Title, Guide.MediumFont, brush, listLeft, currentTop);
				// A title takes 22 pixels, each sub-title and sub-value takes 12, and 12 more
				// follow each page, so a page with no sub-titles spans 15 to 49.
				currentTop += mediumGap;
				String[] subTitles = page.GetSubTitles(setTrail);

				if(subTitles != null)
					DrawSubTitles(g, page, subTitles, ref currentTop);
			
				currentTop += smallGap;
			}
		}
	
		// Draw run list sub-titles
		private void DrawSubTitles(Graphics g, WizardPage page, string[] subTitles, ref int currentTop)
		{
			Brush brush;

			for(int i = 0; i < subTitles.Length; i++)
			{
				string[] subValues = page.GetSubValues(i);
				// With 3 sub-values per sub-title and SubPageIndex 4, sub-titles 0 and 1 are
				// highlighted. A sub-title without values counts as one sub page.
				int valueCount = (subValues == null || subValues.Length == 0) ? 1 : subValues.Length;
				if(page.Active == true && i <= (page.SubPageIndex / valueCount))
					brush = Guide.White;
				else
				brush = Guide.Black;

				g.DrawString(subTitles[i], Guide.SmallFont, brush, listLeft, currentTop);
				currentTop += smallGap;

				// The index passed is local to this sub-title: with SubPageIndex 4 and 3 values
				// each, sub-titles 0, 1 and 2 get 4, 1 and -2, so 3, 2 and 0 of their values are
				// highlighted.
				if(subValues != null)
				DrawSubValues(g, page, subValues, ref currentTop, page.SubPageIndex - i*subValues.Length);
			}
		}

		// Draw sub-values for run list
		private void DrawSubValues(Graphics g, WizardPage page, string[] subValues, ref int currentTop, int activeValueIndex)
		{
			Brush brush;
			
			for(int i = 0; i < subValues.Length; i++)
			{
				if(page.Active == true && i <= activeValueIndex) 
				{
					brush = Guide.White;
					trailEnd = currentTop + trailOffset - 2;
				}
				else
					brush = Guide.Black;

					g.DrawString(subValues[i], Guide.SmallFont, brush, subListLeft, currentTop);
				currentTop += smallGap;
			}
		}

		// Draw trail
		private void DrawTrail(Graphics g)
		{
			Rectangle rect = new Rectangle(trailLeft, trailTop, trailWidth, 2);
			// Draws one 2-pixel band every 5 pixels: a trailEnd of 63 gives (63 - 19) / 5 = 8
			// bands, and a trailEnd below 24 gives no band, only the bullet.
			int steps = (trailEnd - trailTop) / trailStep;
			for(int i = 0; i < steps; i ++)
			{
				// Each channel moves from trailStart towards 255 as blend grows, so the last band
				// stops just short of white.
				float blend = (float)i / steps;
				int grayTone = (int)(trailStart.R + (255 - trailStart.R) * blend);
				int alpha = (int)(trailStart.G + (255 - trailStart.G) * blend);
				int beta = (int)(trailStart.B + (255 - trailStart.B) * blend);
				Brush brush = new SolidBrush(Color.FromArgb(grayTone, alpha, beta));
				g.FillRectangle(brush, rect);
				rect.Offset(0, trailStep);
			}

			// Draw Bullet
			g.DrawImage(trailBullet, trailLeft, trailEnd);
		}
		
		protected void RunProgress_MouseDown(object sender, MouseEventArgs e)
		{
			// When EndSleepMode returns false, the click plays the Miss sound.
			if (Sleep.EndSleepMode() == false)
			{
				Sounds sound = new Sounds();
				sound.Miss();
			}
		}
	}
}
