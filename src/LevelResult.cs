using System.Collections.Generic;

/// <summary>
/// The result of a level as a list of named values.
/// </summary>
public interface LevelResult
{
    List<SingleStat> GetStats();
}
