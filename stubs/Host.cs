// Stand-in for the host program: its start-up, zones and component container. It builds the
// environment and shell levels from the components of the tool's assembly and of this stand-in,
// and calls the tool's [PublicStaticIntMain] method.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.Components;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Console.Util.Logging;
using JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.Application
{
  public sealed class ShellComponentAttribute : Attribute
  {
    /// <summary>
    /// The instantiation argument is dropped in this stub, so ComponentContainer creates every
    /// component it marks in the same way. In the platform, the instantiation value decides how a
    /// component is created and on which thread.
    /// </summary>
    public ShellComponentAttribute(Parts.Instantiation instantiation = default) { }
  }

  public interface IProductInfo
  {
    string ProductPresentableName { get; }
    JetSemanticVersion Version { get; }
  }

  public interface IHostProductInfo
  {
    string ProductPresentableName { get; }
    string VersionMarketingString { get; }
  }

  public interface IApplicationHost
  {
    string HostShortName { get; }
  }
}

namespace JetBrains.Application.Parts
{
  /// <summary>
  /// This stub declares only ContainerAsyncAnyThreadSafe. The platform's Instantiation enum has
  /// further members, such as DemandAnyThreadSafe.
  /// </summary>
  public enum Instantiation { ContainerAsyncAnyThreadSafe }
}

namespace JetBrains.Application.Components
{
  public interface IComponentContainer
  {
    T GetComponent<T>();
  }

  public interface IHideImplementation<T> { }

  /// <summary>
  /// One level of components. A type resolves to an instance or component of this level assignable to it,
  /// else to the parent level's; a component is created on first need, its constructor filled the same way.
  /// </summary>
  public sealed class ComponentContainer : IComponentContainer
  {
    private readonly ComponentContainer myParent;
    private readonly IReadOnlyList<Type> myActiveTypes;
    private readonly List<Type> myComponentTypes;
    private readonly List<object> myInstances = new();

    public ComponentContainer(ComponentContainer parent, IReadOnlyList<Type> activeTypes, params Type[] levels)
    {
      myParent = parent;
      myActiveTypes = activeTypes;
      myComponentTypes = levels.SelectMany(level => activeTypes.Where(type => !type.IsAbstract && type.IsDefined(level, false))).ToList();
      Put(this);
    }

    public ComponentContainer CreateChild(params Type[] levels) => new(this, myActiveTypes, levels);

    public void Put(object instance) => myInstances.Add(instance);

    /// <summary>Creates every component of this level.</summary>
    public void Compose() => myComponentTypes.ForEach(type => Resolve(type));

    public T GetComponent<T>() => (T)Resolve(typeof(T));

    public object Resolve(Type type)
    {
      var instance = myInstances.FirstOrDefault(type.IsInstanceOfType);
      if (instance != null)
        return instance;

      var componentType = myComponentTypes.FirstOrDefault(type.IsAssignableFrom);
      if (componentType == null)
        return myParent?.Resolve(type);

      var constructor = componentType.GetConstructors().Single();
      instance = constructor.Invoke(constructor.GetParameters().Select(parameter =>
        Resolve(parameter.ParameterType) ?? (parameter.HasDefaultValue
          ? parameter.DefaultValue
          : throw new InvalidOperationException($"{componentType.Name} needs a {parameter.ParameterType.Name}"))).ToArray());
      Put(instance);
      return instance;
    }
  }
}

namespace JetBrains.Application.Environment
{
  public sealed class EnvironmentComponentAttribute : Attribute { }

  public sealed class PublicStaticIntMainAttribute : Attribute { }

  public interface IInitializationStrategy
  {
    void Wait(Action callback, Lifetime lifetime);
  }

  [EnvironmentComponent]
  public sealed class ApplicationPackages { }

  public abstract class HostProductInfoComponent : IHostProductInfo
  {
    protected HostProductInfoComponent(Lifetime lifetime, HostInfo hostInfo, ApplicationPackages applicationPackages,
      ILogger logger, Assembly assemblyInPackage = null) { }

    public abstract string ProductPresentableName { get; }
    public abstract string CompanyNameLegal { get; }
    public abstract string CompanyName { get; }
    public abstract string VersionMarketingString { get; }
    public abstract string ProductUrl { get; }
    public abstract string ProductTwitterUrl { get; }
    public abstract string ProductUrlEvaluate { get; }
  }
}

namespace JetBrains.Application.Environment.Components
{
  public abstract class InitializationStrategyProvider
  {
    public abstract IInitializationStrategy InitializationStrategy(Lifetime lifetime);
  }

  /// <summary>Calls back from the dispatcher queue, once the host pumps it.</summary>
  public sealed class DelayedInitializationStrategy : IInitializationStrategy
  {
    public DelayedInitializationStrategy(Lifetime lifetime, ReentrancyGuard guard) { }

    public void Wait(Action callback, Lifetime lifetime) => JetDispatcher.Queue(callback);
  }
}

namespace JetBrains.Application.Environment.HostParameters
{
  public sealed class CustomComponentHostMixin
  {
    public CustomComponentHostMixin(Func<Assembly> assembly) => Assembly = assembly;

    public Func<Assembly> Assembly { get; }
  }
}

namespace JetBrains.Application.BuildScript.Application
{
  public sealed class HostInfo : IApplicationHost
  {
    public HostInfo(string hostShortName) => HostShortName = hostShortName;

    public string HostShortName { get; }
  }
}

namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IZone { }
  public interface IRequire<TZone> { }

  public interface IActivate<TZone>
  {
    bool ActivatorEnabled();
  }

  public sealed class ZoneMarkerAttribute : Attribute { }
  public sealed class ZoneActivatorAttribute : Attribute { }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Environment
{
  public interface ICommandLineProductInfo : IProductInfo { }
  public interface IConsoleEnvironmentZone : IZone { }
  public interface IBatchToolEnvironmentZone : IZone { }
}

namespace JetBrains.ReSharperAutomationTools.CommandLine.Common.Application
{
  public static class CommandLineProgram
  {
    public static int Run<TZone, TProductInfo>(string name, string[] args) where TProductInfo : ICommandLineProductInfo, new() =>
      Main(typeof(TProductInfo).Assembly, typeof(TZone), new HostInfo(name), new TProductInfo(), args);

    public static int Main(Assembly assembly, Type zoneType, HostInfo hostInfo, ICommandLineProductInfo productInfo,
      string[] args, params CustomComponentHostMixin[] mixins)
    {
      System.Console.Out.WriteLine("{0} {1}", productInfo.ProductPresentableName, productInfo.Version);

      var componentAssembly = mixins.Select(mixin => mixin.Assembly()).DefaultIfEmpty(assembly).First();
      var types = componentAssembly.GetTypes().Concat(typeof(CommandLineProgram).Assembly.GetTypes()).Where(type => type.IsClass).ToList();
      var zones = ActiveZones(zoneType, types);
      var markers = types.Where(type => type.IsDefined(typeof(ZoneMarkerAttribute))).ToList();
      var activeTypes = types.Where(type => IsActive(type, markers, zones)).ToList();

      var lifetime = new LifetimeDefinition();
      var logger = ConsoleToolLogger.Instance;
      logger.Level = LoggingLevel.INFO;
      try
      {
        var environment = new ComponentContainer(null, activeTypes, typeof(EnvironmentComponentAttribute));
        foreach (var service in new object[] { lifetime.Lifetime, logger, new ShellLocks(), new ParsedCommandLine(args), hostInfo, productInfo })
          environment.Put(service);
        environment.Compose();
        environment.Put(environment.GetComponent<InitializationStrategyProvider>().InitializationStrategy(lifetime.Lifetime));

        // The arguments come first, so that the other shell components already log at the level they ask for.
        var shell = environment.CreateChild(typeof(ShellComponentAttribute));
        logger.Level = shell.GetComponent<IProductCommandLineArguments>().Verbosity ?? LoggingLevel.INFO;
        shell.Compose();

        var main = activeTypes.SelectMany(type => type.GetMethods(BindingFlags.Public | BindingFlags.Static))
          .Single(method => method.IsDefined(typeof(PublicStaticIntMainAttribute)));
        return (int)main.Invoke(null, main.GetParameters().Select(parameter => shell.Resolve(parameter.ParameterType)).ToArray());
      }
      finally
      {
        lifetime.Terminate();
      }
    }

    /// <summary>The given zone, those of the enabled activators, and every zone that these inherit.</summary>
    private static HashSet<Type> ActiveZones(Type zoneType, List<Type> types)
    {
      var zones = types.Where(type => type.IsDefined(typeof(ZoneActivatorAttribute)) &&
                                      (bool)type.GetMethod("ActivatorEnabled").Invoke(Activator.CreateInstance(type, true), null))
        .SelectMany(type => ZoneArguments(type, typeof(IActivate<>))).Append(zoneType).ToList();
      return zones.Concat(zones.SelectMany(zone => zone.GetInterfaces())).ToHashSet();
    }

    /// <summary>A type is active when every zone required by a zone marker of its namespace, or of one around it, is.</summary>
    private static bool IsActive(Type type, List<Type> markers, HashSet<Type> zones) =>
      markers.Where(marker => type.Namespace == marker.Namespace || type.Namespace?.StartsWith(marker.Namespace + ".") == true)
        .SelectMany(marker => ZoneArguments(marker, typeof(IRequire<>)))
        .All(zones.Contains);

    private static IEnumerable<Type> ZoneArguments(Type type, Type genericInterface) =>
      type.GetInterfaces().Where(face => face.IsGenericType && face.GetGenericTypeDefinition() == genericInterface)
        .Select(face => face.GetGenericArguments()[0]);
  }
}
