/*
 * Serializes a LabelDesign to indented JSON, either written to a file or returned as a string; a
 * null label is rejected with ArgumentNullException before any serialization.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using DalmeRio.PrintSDK.Models;

namespace DalmeRio.PrintSDK.IO
{
    public class LabelSaver
    {
        public static void SaveToFile(LabelDesign label, string filePath)
        {
            if (label == null)
            {
                throw new ArgumentNullException("label");
            }

            string json = JsonConvert.SerializeObject(label, Formatting.Indented);
            // WriteAllText creates the file or overwrites an existing one at filePath.
            File.WriteAllText(filePath, json);
        }

        public static string ToJson(LabelDesign label)
        {
            if (label == null)
            {
                throw new ArgumentNullException("label");
            }

            return JsonConvert.SerializeObject(label, Formatting.Indented);
        }
    }
}
