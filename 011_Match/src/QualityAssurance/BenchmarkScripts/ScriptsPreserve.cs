/*
 * Names a set of framework members in code so they stay in the build. One method, tagged with a
 * privately declared Preserve attribute, references each member once with placeholder arguments.
 * The calls are grouped by area: volatile access, semaphores, HTTP and web requests, files,
 * strings and regex, and reflection.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;

namespace QualityAssurance.BenchmarkScripts
{
    static class ScriptsPreserve
    {
        /// <summary>
        /// For some reason the iOS Linker misses these as called by IL2CPP during runtime.
        /// This function is just here so that the Linker sees it as used and keeps it.
        /// </summary>
        [Preserve]
        static void SkipCodeFromBeingLinked()
        {
            {
                long num = 0;

                Volatile.Write(ref num, 0);

                _ = Volatile.Read(ref num);
            }
            {
                var semaphore = new SemaphoreSlim(0, 0);

                semaphore.WaitAsync();

                semaphore.Release();
            }
            {
                var httpClient = new HttpClient();
                // The casts to Uri and HttpContent select the PostAsync(Uri, HttpContent)
                // overload, so that overload is the one referenced, not the string one.
                httpClient.PostAsync((Uri)null, (HttpContent)null);

                var content = new MultipartFormDataContent(String.Empty);
            }
            {
                WebRequest.Create(String.Empty);
                // Both the string and the Uri overloads of Create are named, so each is
                // referenced.
                WebRequest.Create((Uri)null);

                var request = WebRequest.CreateHttp((Uri)null);
                request.ContentType = String.Empty;
                request.Method = "POST";
                request.Headers.Add(string.Empty, string.Empty);

                request.GetRequestStreamAsync();

                request.GetResponseAsync();

                // The assignment references the SecurityProtocol setter and the SystemDefault
                // value.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.SystemDefault;
            }
            {
                Directory.GetFiles(string.Empty, string.Empty, SearchOption.AllDirectories);

                File.WriteAllBytes(string.Empty, null);

                Path.GetRelativePath(string.Empty, string.Empty);

                new StreamReader(string.Empty).ReadToEndAsync();
            }
            {
                // The members kept here are TakeLast and the overloads that take a RegexOptions or
                // StringComparison; the arguments only fill their parameters.
                new List<string>().TakeLast(0);
                Regex.IsMatch(string.Empty, string.Empty);
                Regex.IsMatch(string.Empty, string.Empty, RegexOptions.None);

                string.Empty.Replace(string.Empty, string.Empty, StringComparison.CurrentCulture);
                string.Empty.IndexOf(string.Empty, StringComparison.CurrentCulture);
                string.Empty.IndexOf('\0', StringComparison.CurrentCulture);
                string.Empty.StartsWith(string.Empty, StringComparison.CurrentCulture);
                string.Empty.Contains(string.Empty, StringComparison.CurrentCulture);
            }
            {
                // Reading CheatedTime references its getter; the multiply and discard turn the
                // read into a valid statement.
                _ = global::Match.TimeServer.CheatedTime * -1;

                // The comparison references Type.DefaultBinder, GetType on its result, and the
                // Binder type.
                _ = Type.DefaultBinder.GetType() == typeof(Binder);

                _ = new StackTrace(0, false);
                _ = new ParameterModifier(1);
                _ = typeof(int).GetTypeInfo();
            }
        }

        /// <summary>
        /// Declared inside the class, so the [Preserve] on the method binds to this type and needs
        /// no attribute from another assembly.
        /// </summary>
        private sealed class PreserveAttribute : Attribute
        {
            public bool AllMembers;
            public bool Conditional;

            public PreserveAttribute()
            {}
        }
    }
}
