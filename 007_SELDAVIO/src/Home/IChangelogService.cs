/*
 * Contract that returns a changelog string for a given language code.
 */
namespace Seldavio.Home;

public interface IChangelogService {
  string LoadChangelogMarkdown(string languageCode);
}
