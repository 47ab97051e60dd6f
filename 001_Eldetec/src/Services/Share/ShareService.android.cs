/*
 * Opens the Android share chooser for either an image or text. The image overload saves the stream
 * to a cache file and turns its path into a content URI. It attaches that URI with read
 * permission. The text overload puts message and url into the body. Both start the chooser from
 * the application context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eldetec.Platforms.Android.Helpers;
using Eldetec.Utilities.Helpers;
using AndroidApp = global::Android.App.Application;
using AndroidIntent = global::Android.Content.Intent;
using ActivityFlags = global::Android.Content.ActivityFlags;

namespace Eldetec.Services.Share;

public partial class ShareService
{
	private const string TextPlain = "text/plain";
	private const string ImagePng = "image/png";

	private async void PlatformShare(string title, string subtitle, System.IO.Stream imageStream)
	{
		var filePath = await ImageHelper.SaveToCacheAsync(imageStream);

		// If saving gave no file path, nothing is shared and the method returns without notice.
		if (string.IsNullOrEmpty(filePath)) return;

		var sharedImageUri = ResourceHelper.GetUriForFile(filePath);

		var intent = new AndroidIntent(AndroidIntent.ActionSend);

		// This flag lets the receiving app read the attached content URI.
		intent.SetFlags(ActivityFlags.GrantReadUriPermission);
		intent.PutExtra(AndroidIntent.ExtraTitle, title);
		intent.PutExtra(AndroidIntent.ExtraSubject, subtitle);
		intent.PutExtra(AndroidIntent.ExtraStream, sharedImageUri);
		intent.SetType(ImagePng);

		// NewTask is needed because the chooser is started from the application context, not from
		// an activity.
		AndroidApp.Context.StartActivity(AndroidIntent.CreateChooser(intent, title)?.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop));
	}

	private void PlatformShare(string title, string subtitle, string message = "", string url = "")
	{
		var intent = new AndroidIntent(AndroidIntent.ActionSend);
		intent.PutExtra(AndroidIntent.ExtraTitle, title);
		intent.PutExtra(AndroidIntent.ExtraSubject, subtitle);
		intent.SetType(TextPlain);

		var content = new List<string>();

		// Blank parts are left out. A message "Hi" with an empty url sends just "Hi". When both
		// are set they go on separate lines. When neither is set, no ExtraText is added.
		if (!string.IsNullOrWhiteSpace(message))
			content.Add(message);
		if (!string.IsNullOrWhiteSpace(url))
			content.Add(url);

		if (content.Any())
			intent.PutExtra(AndroidIntent.ExtraText, string.Join(Environment.NewLine, content));

		AndroidApp.Context.StartActivity(AndroidIntent.CreateChooser(intent, title)?.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop));
	}
}
