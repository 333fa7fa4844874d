/*
 * Writes a JSON file and an XML appSettings file that both hold k=old, then starts a watcher on
 * each and rewrites both files with k=new. Each change callback reads k through its own watcher
 * and sets an event. The test therefore passes only if each watcher has reloaded the changed file
 * before it calls back.
 */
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
            // A GUID in the directory name keeps parallel runs apart. The trailing separator is
            // needed because file paths below are built by string concatenation.
            string dir = Path.Combine(Path.GetTempPath(), "r-watch-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + "a.json", "{\"k\":\"old\"}");
            File.WriteAllText(dir + "a.config", "<configuration><appSettings><add key=\"k\" value=\"old\" /></appSettings></configuration>");
            string json = null, xml = null;
            var jsonDone = new ManualResetEvent(false);
            var xmlDone = new ManualResetEvent(false);
            var jsonWatcher = new JsonFileWatcher<Dictionary<string, string>>(dir, "a.json");
            jsonWatcher.SetWhenFileChanged(() => { json = jsonWatcher.JsonResult["k"]; jsonDone.Set(); });
            var xmlWatcher = new XmlSettingConfigWatcher(dir, "a.config");
            xmlWatcher.SetWhenConfigFileChanged(() => { xml = xmlWatcher.ReadAppSetting("k"); xmlDone.Set(); });
            Assert.True(jsonWatcher.BeginWatchFile());
            Assert.True(xmlWatcher.BeginWatchFile());
            Thread.Sleep(1100);

            File.WriteAllText(dir + "a.json", "{\"k\":\"new\"}");
            File.WriteAllText(dir + "a.config", "<configuration><appSettings><add key=\"k\" value=\"new\" /></appSettings></configuration>");
            // WaitOne gives up after 10 seconds without a callback, so a missed change fails the
            // test instead of hanging it.
            Assert.True(jsonDone.WaitOne(10000));
            Assert.True(xmlDone.WaitOne(10000));
            Assert.Equal("new", json);
            Assert.Equal("new", xml);
            Directory.Delete(dir, true);
        }
    }
}
