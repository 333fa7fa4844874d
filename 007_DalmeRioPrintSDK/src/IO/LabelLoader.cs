/*
 * Turns label JSON, from a file or a string, into a LabelDesign, then decodes its Base64
 * background image into a GDI+ Image. Both public loaders deserialize first and then share one
 * decode step. That step leaves BackgroundImage null when there is no image data or decoding
 * fails.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using DalmeRio.PrintSDK.Models;

namespace DalmeRio.PrintSDK.IO
{
    public class LabelLoader
    {
        public static LabelDesign LoadFromFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("标签文件不存在", filePath);
            }

            string json = File.ReadAllText(filePath);
            LabelDesign label = JsonConvert.DeserializeObject<LabelDesign>(json);
            
            LoadBackgroundImage(label);
            
            return label;
        }

        public static LabelDesign LoadFromJson(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                throw new ArgumentNullException("json");
            }

            LabelDesign label = JsonConvert.DeserializeObject<LabelDesign>(json);
            
            LoadBackgroundImage(label);
            
            return label;
        }

        private static void LoadBackgroundImage(LabelDesign label)
        {
            // A null label comes back when the JSON text is the literal null, and it is returned
            // to the caller unchanged.
            if (label == null || string.IsNullOrEmpty(label.BackgroundImageData))
            {
                return;
            }

            try
            {
                byte[] imageBytes = Convert.FromBase64String(label.BackgroundImageData);
                // GDI+ requires a stream to stay open for the life of an image created from
                // it, so this stream is left open for as long as the image is in use.
                label.BackgroundImage = System.Drawing.Image.FromStream(new MemoryStream(imageBytes));
            }
            catch
            {
                // Bad Base64 or unreadable image bytes are swallowed, so the label still loads,
                // just without a background.
                label.BackgroundImage = null;
            }
        }
    }
}
