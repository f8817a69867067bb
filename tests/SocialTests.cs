/*
 * Tests the Social component against the stubbed profile and Facebook services that Play.Start
 * sets up: a post made while logged out, friends and their scores, avatars, invites, likes, image
 * uploads, events, logout and Twitter login. Results are read from Social's getters and from the
 * console text captured in Play.Output. A second test passes an error answer straight to the
 * private friends-score callback through reflection.
 */
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SocialTests
{
	[Fact]
	public void APostWaitsForLoginThenScoresFriendsAvatarsAndActionsWork()
	{
		Play.Start();
		Social social = Play.Find<Social>();
		// Posting while logged out logs in first, then completes the post.
		social.PostToFacebook("Just got a new score", "");
		Assert.True(social.IsUserLoggedInToFacebook());
		Assert.True(social.GetActionCompleted());
		Assert.Contains("[profile] FACEBOOK story: Just got a new score", Play.Output.ToString());
		// Friends and their scores arrive only after a short wait.
		Play.Do("wait 0.1");
		Assert.Equal(3, social.GetFacebookFriendCount());
		Assert.Equal(3, social.GetFacebookFriendsScoresCount());

		social.PostFacebookScore(900);
		Play.Do("wait 0.1");
		social.PostFacebookScore(800);
		social.GetFacebookFriendsScores();
		Play.Do("wait 0.1");
		// Only 900 is sent, because 800 is lower than the score already posted.
		Assert.Single(Regex.Matches(Play.Output.ToString(), "POST /me/scores"));
		// Scores come back sorted high to low, with the player's 900 last.
		Assert.Equal(new[] { 5200, 3100, 1800, 900 }, social.FacebookFriendsScores.Select(d => d.score));
		Assert.Equal("Robin Player", social.FacebookFriendsScores[3].user.name);

		Assert.Equal(Facebook.ProfileData.AvatarLink, social.GetFacebookUserAvatar("100001"));
		Assert.Equal(Facebook.ProfileData.AvatarLink, social.GetFacebookUserAvatar("100003"));
		// An id that is not a friend gets an empty string, as every id does after logout.
		Assert.Equal("", social.GetFacebookUserAvatar("999"));

		social.MessageFriendsOnFacebook();
		social.LikeOnFacebook();
		social.UploadImageToFacebook("My car", "car.png", new Texture2D());
		social.LogEvent("Viewed Credits");
		string output = Play.Output.ToString();
		Assert.Contains("[profile] FACEBOOK invite: Come and drift with me!", output);
		Assert.Contains("[profile] FACEBOOK like YOUR_FACEBOOK_PAGE_ID", output);
		Assert.Contains("[profile] FACEBOOK image car.png: My car", output);
		Assert.Contains("[facebook] event Viewed Credits", output);

		social.LogoutFromFacebook();
		Assert.False(social.IsUserLoggedInToFacebook());
		Assert.Equal("", social.GetFacebookUserAvatar("100001"));
		social.LoginToTwitter();
		Assert.True(Soomla.Profile.SoomlaProfile.IsLoggedIn(Soomla.Profile.Provider.TWITTER));
	}

	[Fact]
	public void AFriendsScoresErrorAnswerLeavesTheScoresEmpty()
	{
		Play.Start();
		Social social = Play.Find<Social>();
		// Reflection reaches the private callback so an error answer can be fed in without a
		// request; the scores must stay empty.
		typeof(Social).GetMethod("FriendsScoreRequestCallback", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(social, new object[] { new FBResult("{\"error\":{\"message\":\"Session has expired\"}}") });
		Assert.Equal(0, social.GetFacebookFriendsScoresCount());
	}
}
