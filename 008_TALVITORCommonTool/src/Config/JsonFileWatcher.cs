/*
 * Specializes the watcher for a JSON file. ReadFile deserializes the file with Json.NET into the T
 * held in jsonObj, which JsonResult exposes, and SaveFile serializes that same object back.
 * Exceptions from either method go to the optional whenException callback instead of propagating.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace TALVITOR.CommonTool.Config
{
    public class JsonFileWatcher<T> : FileWatcher
    {
        private T jsonObj;
        private Action<Exception> whenException;

        public JsonFileWatcher(string fileFolder, string fileName, Action whenChanged = null) : base(fileFolder, fileName, whenChanged)
        {

        }

        public void SetWhenException(Action<Exception> whenException = null)
        {
            this.whenException = whenException;
        }

        public T JsonResult { get { return jsonObj; } }

        public override void ReadFile()
        {
            // A missing file, or a read or parse failure, leaves the previously loaded object in
            // place.
            if (!File.Exists(FileFullPath))
                return;
            try
            {
                string jsonString = File.ReadAllText(FileFullPath);
                jsonObj = JsonConvert.DeserializeObject<T>(jsonString);
            }
            catch (Exception ex)
            {
                whenException?.Invoke(ex);
            }
        }

        public override void SaveFile()
        {
            try
            {
                if (!File.Exists(FileFullPath))
                {
                    File.Create(FileFullPath).Close();
                }
                // While the file is watched, this write raises a change event, and the file is
                // reread after the delay.
                File.WriteAllText(FileFullPath, JsonConvert.SerializeObject(jsonObj));
            }
            catch (Exception ex)
            {
                whenException?.Invoke(ex);
            }
        }
    }
}
