/*
 * Stores commands in a dictionary keyed by CommandId. A repository can be built from a sequence,
 * or Current can hand out one shared instance that starts empty and is created on first use.
 * Commands can be looked up by id, by type, or by type and predicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DRAVEVIO.DriveStartup.Commands
{
  public class CommandRepository : ICommandRepository
  {
    private static readonly object syncRoot;
    private static CommandRepository current;
    private readonly Dictionary<string, ICommand> commands;

    /// <summary>
    /// Each command goes through AddCommand, so a repeated CommandId makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    public CommandRepository(IEnumerable<ICommand> commands)
    {
      this.commands = new Dictionary<string, ICommand>();
      foreach (ICommand command in commands)
        this.AddCommand(command);
    }

    private CommandRepository() => this.commands = new Dictionary<string, ICommand>();

    public static CommandRepository Current
    {
      get
      {
        object lockObject = CommandRepository.syncRoot;
        bool lockTaken = false;
        try
        {
          // The lock makes sure that concurrent first reads create only one instance, and
          // lockTaken makes Exit run only if Enter succeeded.
          Monitor.Enter(lockObject, ref lockTaken);
          if (CommandRepository.current == null)
            CommandRepository.current = new CommandRepository();
        }
        finally
        {
          if (lockTaken)
            Monitor.Exit(lockObject);
        }
        return CommandRepository.current;
      }
    }

    public void AddCommand(ICommand command) => this.commands.Add(command.CommandId, command);

    public bool CommandExist(string commandId) => this.commands.ContainsKey(commandId);

    /// <summary>
    /// An unknown id throws KeyNotFoundException, so CommandExist can be used to check first.
    /// </summary>
    public ICommand GetCommand(string commandId) => this.commands[commandId];

    /// <summary>
    /// Throws InvalidOperationException when no command has the type, and with several matches the
    /// dictionary's value order decides which one is returned.
    /// </summary>
    public TCommand GetCommand<TCommand>() where TCommand : ICommand => Enumerable.First<TCommand>(Enumerable.OfType<TCommand>((IEnumerable) this.commands.Values));

    /// <summary>
    /// Returns default when nothing matches and throws when more than one command matches.
    /// </summary>
    public TCommand GetCommand<TCommand>(Func<TCommand, bool> predicate) where TCommand : ICommand => Enumerable.SingleOrDefault<TCommand>(Enumerable.Where<TCommand>(Enumerable.OfType<TCommand>((IEnumerable) this.commands.Values), predicate));

    static CommandRepository() => CommandRepository.syncRoot = new object();
  }
}
