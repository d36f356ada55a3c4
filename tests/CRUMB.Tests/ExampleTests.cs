/*
 * Checks that every example design OpenDesignDialog lists is packed into the app's WPF resources
 * and deserializes as SaveData. It takes the paths from the dialog's source text by matching
 * ExampleControl constructor calls, then opens CRUMBWPF.g.resources from the assembly holding
 * SaveData and keys its entries by name.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using XMLDataTypes;
using Xunit;

namespace CRUMB.Tests
{
    public class ExampleTests
    {
        [Fact]
        public void EveryListedExampleIsAResourceThatReadsAsSaveData()
        {
            string dialog = File.ReadAllText(Repo.File("src/CRUMBWPF/OpenDesignDialog.xaml.cs"));
            string[] listed = Regex.Matches(dialog, "new ExampleControl\\(\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToArray();
            // A fixed count of fourteen, so adding or removing an example in the dialog means
            // changing this number too.
            Assert.Equal(14, listed.Length);

            using ResourceReader reader = new ResourceReader(typeof(SaveData).Assembly.GetManifestResourceStream("CRUMBWPF.g.resources"));
            var resources = reader.Cast<DictionaryEntry>().ToDictionary(e => (string)e.Key, e => (Stream)e.Value);
            XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
            foreach (string path in listed)
            {
                // Application.GetResourceStream resolves the relative URI against the application's
                // and looks its escaped path up in lower case.
                string key = new Uri(new Uri("http://application/"), path).AbsolutePath.TrimStart('/').ToLowerInvariant();
                Assert.True(resources.ContainsKey(key), path + " is not among the app's resources");
                Assert.IsType<SaveData>(serializer.Deserialize(resources[key]));
            }
        }
    }
}
