/*
 * Runs the injected startup tasks one at a time in the order OrderByExecution gives, logging
 * before, during and after the run; an exception from any task stops the rest.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.Bootstrap;

/// <summary>
///タスクリストの順序に従い実行するクラス
/// </summary>
public class StartupExecutor : IAppStarter
{
    private readonly IEnumerable<IStartupTask> _tasks;
    private readonly IDSLoggerManager _loggerManager;
        
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="tasks">実行したいタスク</param>
    public StartupExecutor(IEnumerable<IStartupTask> tasks, IDSLoggerManager loggerManager)
    {
        _loggerManager = loggerManager;
        _tasks = tasks;
    }

    /// <summary>
    /// 初期化処理を実行
    /// </summary>
    public void Start()
    {
        _loggerManager.DebugLog("Startup Task Excute Start");
        // ToList fixes the ordered sequence once, before any task executes.
        foreach (var t in _tasks.OrderByExecution().ToList())
        {
            // Logs each task's full type name before it runs.
            _loggerManager.LogInformation(string.Format(Strings.PerformanceAnalysys_DotNet_core,t.GetType().FullName));
            t.Execute();
        }
        _loggerManager.DebugLog("Startup Task Excute Complete");

    }

}
