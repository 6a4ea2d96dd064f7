/*
 * Wraps Steamworks calls that look up a Steam user's name, avatar images and friends, and open the
 * overlay. The avatar getters ask SteamFriends for an image handle. GetAvatarTexture then reads
 * the image's size and RGBA bytes through SteamUtils and loads them row-flipped into a Texture2D.
 * The sprite getters wrap that texture in a Sprite centered on its pivot. The name, texture and
 * sprite getters first check SteamManager.Initialized and return an empty string or null when it
 * is false; the remaining helpers call Steam directly.
 */
using System.IO;

using UnityEngine;
using UnityEngine.SceneManagement;

using Steamworks;

namespace ZalneLia.Steamworks
{
	public static class SteamUserUtil
	{
		public static string GetUserPersonaName(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				// Returns an empty string rather than null, so callers always get text they can
				// display.
				return "";
			}

			return SteamFriends.GetFriendPersonaName(steamID);
		}

		public static string GetUserPersonaName(ulong steamID)
		{
			// Wraps the raw 64-bit id in a CSteamID and reuses the checked overload.
			return GetUserPersonaName(new CSteamID(steamID));
		}

		public static Texture2D GetSmallIconTexture(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			// Whatever handle comes back goes straight to GetAvatarTexture, whose size check is
			// the only failure path.
			int avatar = SteamFriends.GetSmallFriendAvatar(steamID);
			return GetAvatarTexture(avatar);
		}

		public static Texture2D GetMediumIconTexture(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			int avatar = SteamFriends.GetMediumFriendAvatar(steamID);
			return GetAvatarTexture(avatar);
		}

		public static Texture2D GetLargeIconTexture(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			int avatar = SteamFriends.GetLargeFriendAvatar(steamID);
			return GetAvatarTexture(avatar);
		}

		private static Texture2D GetAvatarTexture(int avatar)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			uint width = 0;
			uint height = 0;

			SteamUtils.GetImageSize(avatar, out width, out height);

			// RGBA uses 4 bytes per pixel, so a 32×32 image needs 4096 bytes. A zero width or
			// height gives 0, which returns null.
			int imageSize = (int)(width * height) * 4;
			if (imageSize == 0)
			{
				Debug.Log("GetAvatarTexture Failed.");
				return null;
			}

			byte[] image = new byte[imageSize];
			SteamUtils.GetImageRGBA(avatar, image, imageSize);
			// The texture has no mip chain and uses linear color, so the raw bytes fill it
			// exactly.
			Texture2D avatarIconTexture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
			// Steam rows run top to bottom while texture rows start at the bottom, so the rows are
			// loaded in reverse.
			byte[] flipped = new byte[imageSize];
			int rowSize = (int)width * 4;
			for (int row = 0; row < height; row++)
			{
				// Row r moves to row height-1-r; with height 4, source row 0 lands in row 3 and
				// row 3 lands in row 0.
				System.Array.Copy(image, row * rowSize, flipped, ((int)height - 1 - row) * rowSize, rowSize);
			}
			avatarIconTexture.LoadRawTextureData(flipped);
			// Apply uploads the loaded bytes so the texture can be drawn.
			avatarIconTexture.Apply();
			return avatarIconTexture;

		}

		public static Sprite GetSmallIconSprite(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			var texture = GetSmallIconTexture(steamID);
			if (texture == null)
			{
				return null;
			}

			// The rect covers the whole texture and the pivot (0.5, 0.5) sits at its center.
			var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			return sprite;
		}

		public static Sprite GetMediumIconSprite(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			var texture = GetMediumIconTexture(steamID);
			if (texture == null)
			{
				return null;
			}

			var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			return sprite;
		}

		public static Sprite GetLargeIconSprite(CSteamID steamID)
		{
			if (!SteamManager.Initialized)
			{
				return null;
			}

			var texture = GetLargeIconTexture(steamID);
			if (texture == null)
			{
				return null;
			}

			var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

			return sprite;
		}

		public static EPersonaState GetSteamUserState(CSteamID steamID)
		{
			return SteamFriends.GetPersonaState();
		}

		public static bool IsUserOffLine(CSteamID steamID)
		{
			return !SteamUser.BLoggedOn();
		}

        /// <summary>
        /// Member names are passed to Steam as text through ToString, so renaming one changes the
        /// overlay request.
        /// </summary>
        public enum UserOverlayType
        {
            steamid,
            chat,
            jointrade,
            stats,
            achievements,
            friendadd,
            friendremove,
            friendrequestaccept,
            friendrequestignore
        }
		public static void ShowUpUserInfoOverlay(CSteamID steamID, UserOverlayType overlayType)
		{
			// For example, UserOverlayType.chat is sent as "chat".
			SteamFriends.ActivateGameOverlayToUser(overlayType.ToString(), steamID);
		}

		public static bool IsFriend(CSteamID steamID, EFriendFlags flag = EFriendFlags.k_EFriendFlagImmediate)
		{
			return SteamFriends.HasFriend(steamID, flag);
		}

		public static CSteamID[] GetUserFriendList(CSteamID userID, EFriendFlags flag = EFriendFlags.k_EFriendFlagImmediate)
		{
			// A zero or negative count returns null, not an empty array, so callers must check for
			// null.
			var friendNum = SteamFriends.GetFriendCount(flag);
			if (friendNum <= 0)
			{
				return null;
			}

			CSteamID[] friendList = new CSteamID[friendNum];
			for (int i = 0; i < friendNum; ++i)
			{
				// Indices 0 to friendNum-1 are read with the same flag used for the count, keeping
				// the two consistent.
				friendList[i] = SteamFriends.GetFriendByIndex(i, flag);
			}

			return friendList;
		}
	}
}
