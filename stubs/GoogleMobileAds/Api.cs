// Stand-in for the Google Mobile Ads plug-in (ads, a plain stand-in): no network; loading succeeds at
// once and showing or hiding prints.
using System;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public abstract class AdView
	{
		readonly string kind;
		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;
		protected bool loaded;

		protected AdView(string kind) { this.kind = kind; }

		/// <summary>
		/// AdLoaded is raised inside this call and AdFailedToLoad never is, whereas the Google
		/// Mobile Ads SDK raises one of them later, after a network request.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		protected void Print(string what) { Console.WriteLine("[ads] " + kind + " " + what); }

		public void Destroy() { loaded = false; Print("destroyed"); }
	}

	public class BannerView : AdView
	{
		public BannerView(string adUnitId, AdSize size, AdPosition position) : base("banner") { }
		public void Show() { Print("shown"); }
		public void Hide() { Print("hidden"); }
	}

	public class InterstitialAd : AdView
	{
		public InterstitialAd(string adUnitId) : base("full-screen ad") { }
		public bool IsLoaded() { return loaded; }
		public void Show() { Print("shown"); }
	}
}
