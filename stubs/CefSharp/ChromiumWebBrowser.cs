// Stand-in for CefSharp.WinForms.ChromiumWebBrowser: no Chromium here, so the control plays the
// page. Once its handle exists it reads page calls from standard input, one a line, such as
// order.getOrderList("1", 2) with JSON arguments, calls the bound object's method on the UI
// thread and writes "order.getOrderList => result" to standard output. Scripts the program runs
// on the page are written there as "script: text".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser, IBrowser
    {
        private static int reading;
        private readonly string address;

        public ChromiumWebBrowser(string address)
        {
            this.address = address;
        }

        public IDialogHandler DialogHandler { get; set; }

        public IFocusHandler FocusHandler { get; set; }

        /// <summary>
        /// The objects the page can call, by the name they are bound under.
        /// </summary>
        public IDictionary<string, object> BoundObjects { get; } = new Dictionary<string, object>();

        /// <summary>
        /// The page's frames: the main frame and two child frames.
        /// </summary>
        public List<long> FrameIdentifiers { get; } = new List<long> { 1, 2, 3 };

        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            BoundObjects[name] = objectToBind;
        }

        public void ExecuteScriptAsync(string script)
        {
            Console.WriteLine("script: " + script);
        }

        public void ShowDevTools()
        {
        }

        public IBrowser GetBrowser()
        {
            return this;
        }

        public List<long> GetFrameIdentifiers()
        {
            return FrameIdentifiers;
        }

        public IFrame GetFrame(long identifier)
        {
            return new Frame { Id = identifier };
        }

        private class Frame : IFrame
        {
            public long Id;

            public void ExecuteJavaScriptAsync(string code)
            {
                Console.WriteLine("frame " + Id + " script: " + code);
            }
        }

        /// <summary>
        /// The page has loaded: the first browser shown starts reading page calls.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Interlocked.Exchange(ref reading, 1) != 0)
                return;
            Console.WriteLine("load: " + address);
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                        Console.WriteLine(line.Split('(')[0].Trim() + " => " + CallFromPage(line));
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Makes one page call, name.method(JSON arguments), and returns its result as text:
        /// strings as they are, other values as JSON, a failure as "error: message".
        /// </summary>
        public string CallFromPage(string line)
        {
            Func<string> call = () =>
            {
                try
                {
                    object result = Call(line);
                    return result as string ?? JsonConvert.SerializeObject(result);
                }
                catch (Exception ex)
                {
                    return "error: " + (ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).Message;
                }
            };
            return InvokeRequired ? (string)Invoke(call) : call();
        }

        private object Call(string line)
        {
            int open = line.IndexOf('(');
            string target = (open < 0 ? line : line.Substring(0, open)).Trim();
            int dot = target.IndexOf('.');
            string name = target.Substring(0, dot), methodName = target.Substring(dot + 1);
            JArray args = open < 0 ? new JArray() : JArray.Parse("[" + line.Substring(open + 1, line.LastIndexOf(')') - open - 1) + "]");
            object bound;
            if (!BoundObjects.TryGetValue(name, out bound))
                throw new MissingMemberException(name + " is not bound");
            // The binding exposes methods camel-cased, so the first letter's case is ignored.
            MethodInfo method = bound.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name.Length == methodName.Length && char.ToLowerInvariant(m.Name[0]) == char.ToLowerInvariant(methodName[0])
                    && m.Name.Substring(1) == methodName.Substring(1))
                .Select(m => new { m, p = m.GetParameters() })
                .Where(x => x.p.Length >= args.Count && x.p.Skip(args.Count).All(p => p.IsOptional))
                .OrderBy(x => x.p.Length)
                .Select(x => x.m)
                .FirstOrDefault();
            if (method == null)
                throw new MissingMethodException(name + "." + methodName + " with " + args.Count + " arguments");
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = parameters.Select((p, i) => i < args.Count ? args[i].ToObject(p.ParameterType) : p.DefaultValue).ToArray();
            return method.Invoke(bound, values);
        }
    }
}
