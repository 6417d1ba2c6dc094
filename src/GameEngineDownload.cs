using System;
using System.Net.Http;
using UnityEngine;

namespace GameEngine {

    public class GameEngineDownload {
        /// <summary>Hands onDone the image at url, or null when it can't be fetched or decoded.</summary>
        public void DownloadImage(string url, Action<Texture2D> onDone)
            {
            Texture2D texture = new Texture2D(1, 1);
            try
                {
                using HttpClient client = new HttpClient();
                if(!texture.LoadImage(client.GetByteArrayAsync(url).Result))
                    {
                    texture = null;
                    }
                }
            catch(Exception)
                {
                texture = null;
                }
            onDone(texture);
            }
    }
}
