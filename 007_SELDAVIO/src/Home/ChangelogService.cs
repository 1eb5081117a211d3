/*
 * Loads the changelog Markdown embedded in the assembly for a language code and falls back to the
 * English resource when that code has no resource. The set of resource names is built once and
 * shared by all instances.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Seldavio.Toolbox.IOC;

namespace Seldavio.Home;

[AutoRegister]
public class ChangelogService : IChangelogService {
  private static readonly HashSet<string> knownresources = Assembly.GetExecutingAssembly().GetManifestResourceNames().ToHashSet();

  public string LoadChangelogMarkdown(string languageCode) {
    return LoadChangelogResource(languageCode);
  }

  private static string LoadChangelogResource(string languageCode) {
    string resourceName;
    // For example, code "sv" is looked up as "Seldavio.Home.Changelogs.sv.md", and if that is
    // absent the "en" resource is read instead.
    if (knownresources.Contains($"Seldavio.Home.Changelogs.{languageCode}.md")) {
      resourceName = $"Seldavio.Home.Changelogs.{languageCode}.md";
    } else {
      resourceName = $"Seldavio.Home.Changelogs.en.md";
    }

    using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
    using StreamReader reader = new StreamReader(stream,
                                          Encoding.Default,
                                          true);

    return reader.ReadToEnd();
  }
}
