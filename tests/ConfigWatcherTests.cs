using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TALVITOR.CommonTool.Config;
using Xunit;

namespace Tests
{
    // The config watchers of 008: a change callback reads the file as it is after the change.
    public class ConfigWatcherTests
    {
        [Fact]
        public void Watchers_CallBackWithTheChangedFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "r-watch-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "a.json", "{\"k\":\"old\"}");
            string json = null;
            var jsonDone = new ManualResetEvent(false);
            var jsonWatcher = new JsonFileWatcher<Dictionary<string, string>>(dir, "a.json");
            jsonWatcher.SetWhenFileChanged(() => { json = jsonWatcher.JsonResult["k"]; jsonDone.Set(); });
            Assert.True(jsonWatcher.BeginWatchFile());
            Thread.Sleep(1100);

            File.WriteAllText(dir + "a.json", "{\"k\":\"new\"}");
            Assert.True(jsonDone.WaitOne(10000));
            Assert.Equal("new", json);
            Directory.Delete(dir, true);
        }
    }
}
