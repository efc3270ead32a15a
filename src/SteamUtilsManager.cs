/*
 * Turns a Steam user's large avatar into an RGBA Texture2D, or returns null when the image size or
 * pixels cannot be read.
 */
using Steamworks;
using UnityEngine;

public class SteamUtilsManager : MonoBehaviour
{
    public static Texture2D GetSteamAvatar(CSteamID id)
    {
        int avatarImage = SteamFriends.GetLargeFriendAvatar(id);
        return GetSteamImageAsTexture2D(avatarImage);
    }

    static Texture2D GetSteamImageAsTexture2D(int iImage)
    {
        Texture2D ret = null;
        if (SteamUtils.GetImageSize(iImage, out uint width, out uint height))
        {
            // Four bytes per pixel, so a 64×64 image needs 16384 bytes.
            byte[] image = new byte[(int)(width * height * 4)];

            if (SteamUtils.GetImageRGBA(iImage, image, (int)(width * height * 4)))
            {
                // No mipmaps, and linear, so the colour values are not converted.
                ret = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
                ret.LoadRawTextureData(image);
                ret.Apply();
            }
        }

        return ret;
    }
}
