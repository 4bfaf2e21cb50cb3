/*
 * Quits the application only when the process was started with "-executeMethod" on its command
 * line, which is checked once.
 */
using System;
using UnityEngine;

namespace VALROVIA.Shared.Utils
{
  public static class BatchModeExit
  {
    private static bool exitEditor = true;
    /// <summary>
    /// Evaluated at static initialisation, which also logs the full command line.
    /// </summary>
    private static bool shouldExit = IsRunningInBatchMode();

    public static bool IsRunningInBatchMode()
    {
      Debug.Log("CommandLine: " + Environment.CommandLine);
      return Environment.CommandLine.Contains ("-executeMethod");
    }

    public static void quit()
    {
      if (shouldExit) {
        Debug.Log("Application.Quit");
        Application.Quit();
      }
    }
  }
}
