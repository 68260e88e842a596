using LitJson;
using Newtonsoft.Json;
using UnityEngine;

namespace TeenPatti
{
    public static class Utility
    {
        public static string ParseIntoString(object jsonObject)
        {
            return JsonConvert.SerializeObject(jsonObject);
        }

        // A table's match has started once any seat in the wrapped playerObject ([[players]]) is in the hand.
        public static bool IsMatchStarted(JsonData data)
        {
            for (int i = 0; i < data[0].Count; i++)
            {
                if ((bool)data[0][i]["isStart"])
                    return true;
            }
            return false;
        }

        // Profile pictures are named sprites served by Resources; an unknown name gives no sprite.
        public static Sprite LoadLocalSprite(string spriteName)
        {
            return string.IsNullOrEmpty(spriteName) ? null : Resources.Load<Sprite>(spriteName);
        }

        // Children are taken out at once, so the container counts none from here on, and destroyed at frame end.
        public static void EmptyContainer(Transform container)
        {
            for (int i = container.childCount - 1; i >= 0; i--)
            {
                Transform child = container.GetChild(i);
                child.SetParent(null);
                Object.Destroy(child.gameObject);
            }
        }

        public static bool IsEven(int number)
        {
            return number % 2 == 0;
        }

        public static Vector2 GetSizeDelta(RectTransform rectTransform, Canvas canvas)
        {
            return rectTransform.sizeDelta * canvas.transform.localScale.x;
        }

        // A readable copy, through a temporary RenderTexture, for textures that cannot be read directly.
        public static Texture2D DuplicateTexture(Texture2D source)
        {
            RenderTexture renderTex = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
            Graphics.Blit(source, renderTex);
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTex;
            Texture2D readableTexture = new Texture2D(source.width, source.height);
            readableTexture.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
            readableTexture.Apply();
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(renderTex);
            return readableTexture;
        }
    }

    public static class UIUtility
    {
        public static string ColorRichText(string text, string hexColor)
        {
            return "<color=" + hexColor + ">" + text + "</color>";
        }
    }
}
