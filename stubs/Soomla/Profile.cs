// Stand-in for the Soomla Profile plug-in (sign-in and social, a plain stand-in): signed out at start;
// the user and the friends come from the Facebook stand-in's profile.json. Actions print and raise
// their events; a screenshot upload finishes about a second later through a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using UnityEngine;

namespace Soomla.Profile
{
	public enum Provider { FACEBOOK, TWITTER }

	public enum SocialActionType { UPDATE_STORY, UPLOAD_IMAGE, INVITE }

	public class UserProfile
	{
		public string ProfileId;
		public string AvatarLink;
	}

	public class SocialPageData<T>
	{
		public List<T> PageData;
		public bool HasMore;
	}

	public static class ProfileEvents
	{
		public static Action<UserProfile, string> OnLoginFinished = delegate { };
		public static Action<Provider, string> OnLoginCancelled = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionFinished = delegate { };
		public static Action<Provider, SocialActionType, string> OnSocialActionCancelled = delegate { };
		public static Action<Provider, SocialActionType, string, string> OnSocialActionFailed = delegate { };
		public static Action<Provider, SocialPageData<UserProfile>, string> OnGetContactsFinished = delegate { };
	}

	public static class SoomlaProfile
	{
		static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

		static UserProfile Profile(System.Text.Json.Nodes.JsonNode user)
		{
			return new UserProfile { ProfileId = (string)user["id"], AvatarLink = ProfileData.AvatarLink };
		}

		static void Print(string what) { Console.WriteLine("[profile] " + what); }

		public static void Initialize() { FB.IsInitialized = true; }

		public static bool IsLoggedIn(Provider provider) { return loggedIn.Contains(provider); }

		/// <summary>
		/// OnLoginFinished is raised inside this call, with no sign-in dialog and no way to cancel;
		/// in Soomla Profile, login opens the provider's sign-in, and the event, or
		/// OnLoginCancelled, comes later.
		/// </summary>
		public static void Login(Provider provider)
		{
			loggedIn.Add(provider);
			Print("logged in to " + provider);
			ProfileEvents.OnLoginFinished(Profile(ProfileData.User), "");
		}

		public static void Logout(Provider provider)
		{
			loggedIn.Remove(provider);
			Print("logged out of " + provider);
		}

		public static UserProfile GetStoredUserProfile(Provider provider)
		{
			return IsLoggedIn(provider) ? Profile(ProfileData.User) : null;
		}

		/// <summary>All friends come as one page.</summary>
		public static void GetContacts(Provider provider, bool fromStart)
		{
			var page = new SocialPageData<UserProfile> { PageData = ProfileData.Friends.Select(Profile).ToList(), HasMore = false };
			ProfileEvents.OnGetContactsFinished(provider, page, "");
		}

		/// <summary>
		/// OnSocialActionFinished is raised inside the call, and the action is never cancelled or
		/// failed; in Soomla Profile, social actions finish later through the provider and can be
		/// cancelled or fail.
		/// </summary>
		public static void UpdateStory(Provider provider, string message, string name, string caption, string description, string link, string pictureUrl)
		{
			Print(provider + " story: " + message);
			ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPDATE_STORY, "");
		}

		public static void Invite(Provider provider, string inviteMessage, string dialogTitle)
		{
			Print(provider + " invite: " + inviteMessage);
			ProfileEvents.OnSocialActionFinished(provider, SocialActionType.INVITE, "");
		}

		public static void UploadImage(Provider provider, string message, string fileName, Texture2D texture)
		{
			Print(provider + " image " + fileName + ": " + message);
			ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPLOAD_IMAGE, "");
		}

		/// <summary>Finishes about a second later, never inside the call; fails if the user has logged out by then.</summary>
		public static void UploadCurrentScreenShot(MonoBehaviour mb, Provider provider, string title, string message)
		{
			Print(provider + " uploading screenshot: " + title);
			mb.StartCoroutine(Upload(provider));
		}

		static IEnumerator Upload(Provider provider)
		{
			for (int frame = 0; frame < 60; frame++) yield return null;
			if (IsLoggedIn(provider))
			{
				Print(provider + " screenshot uploaded");
				ProfileEvents.OnSocialActionFinished(provider, SocialActionType.UPLOAD_IMAGE, "");
			}
			else
			{
				Print(provider + " screenshot upload failed");
				ProfileEvents.OnSocialActionFailed(provider, SocialActionType.UPLOAD_IMAGE, "", "not logged in");
			}
		}

		public static void Like(Provider provider, string pageId) { Print(provider + " like " + pageId); }

		public static void OpenAppRatingPage() { Print("app rating page opened"); }

		/// <summary>Signed out, with no listeners and no posted score.</summary>
		public static void Reset()
		{
			loggedIn.Clear();
			FB.IsInitialized = false;
			ProfileData.userScore = null;
			ProfileEvents.OnLoginFinished = delegate { };
			ProfileEvents.OnLoginCancelled = delegate { };
			ProfileEvents.OnSocialActionFinished = delegate { };
			ProfileEvents.OnSocialActionCancelled = delegate { };
			ProfileEvents.OnSocialActionFailed = delegate { };
			ProfileEvents.OnGetContactsFinished = delegate { };
		}
	}
}
