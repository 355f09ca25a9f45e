using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sticky.Utils.Services.Internal;
using UnityEngine;

namespace Sticky.Utils.Services
{
	/// <summary>
	/// The locator that nearly every class reaches its services through. It keeps one instance a type and
	/// builds a missing one: through the IServiceFactory&lt;T&gt; for it (one declared for exactly that type
	/// first, else one that fits through covariance), else as a MonoBehaviour on its own GameObject, else as
	/// a ScriptableObject loaded from Resources under its type's name, else through its parameterless constructor.
	/// </summary>
	public class GlobalServiceLocator : IServiceLocator
	{
		private static GlobalServiceLocator instance;

		private readonly Dictionary<Type, IService> services = new Dictionary<Type, IService>();
		private readonly List<IServiceFactory> factories = new List<IServiceFactory>();

		public static GlobalServiceLocator Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GlobalServiceLocator();
				}
				return instance;
			}
		}

		public IEnumerable<IService> CurrentServices
		{
			get { return services.Values.Distinct(); }
		}

		public T Get<T>() where T : IService
		{
			return (T)Get(typeof(T));
		}

		public IService Get(string typeString)
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies()
				.Select(a => a.GetType(typeString))
				.FirstOrDefault(t => t != null);
			if (type == null)
			{
				throw new ArgumentException("No service type named " + typeString);
			}
			return Get(type);
		}

		public IService Get(Type type)
		{
			IService service;
			if (!services.TryGetValue(type, out service))
			{
				service = Construct(type);
				services[type] = service;
			}
			return service;
		}

		public bool TrySet(IService instance)
		{
			if (services.ContainsKey(instance.GetType()))
			{
				return false;
			}
			services[instance.GetType()] = instance;
			return true;
		}

		public void SetFactory(IServiceFactory factory)
		{
			factories.Insert(0, factory);
		}

		public bool TryRemove(IService instance, bool dispose = true)
		{
			Type[] keys = services.Where(pair => ReferenceEquals(pair.Value, instance)).Select(pair => pair.Key).ToArray();
			foreach (Type key in keys)
			{
				services.Remove(key);
			}
			if (keys.Length > 0 && dispose && instance is IDisposable)
			{
				((IDisposable)instance).Dispose();
			}
			return keys.Length > 0;
		}

		/// <summary>
		/// Disposes the services and forgets them; the next Instance is a new, empty locator.
		/// </summary>
		public void Dispose()
		{
			foreach (IDisposable disposable in CurrentServices.OfType<IDisposable>().ToArray())
			{
				disposable.Dispose();
			}
			services.Clear();
			factories.Clear();
			if (instance == this)
			{
				instance = null;
			}
		}

		#region Construction

		private IService Construct(Type type)
		{
			object factory = FindFactory(type);
			if (factory != null)
			{
				MethodInfo construct = factory.GetType().GetInterfaces()
					.First(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IServiceFactory<>) && type.IsAssignableFrom(i.GetGenericArguments()[0]))
					.GetMethod("Construct");
				return (IService)construct.Invoke(factory, new object[] { this });
			}
			if (typeof(MonoBehaviour).IsAssignableFrom(type))
			{
				var gameObject = new GameObject(type.Name);
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				return (IService)gameObject.AddComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				UnityEngine.Object asset = Resources.Load(type.Name, type);
				if (asset == null)
				{
					throw new InvalidOperationException("No Resources asset named " + type.Name + " for the service " + type.FullName);
				}
				return (IService)asset;
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
			{
				throw new InvalidOperationException("No factory and no parameterless constructor for the service " + type.FullName);
			}
			return (IService)Activator.CreateInstance(type);
		}

		/// <summary>
		/// A factory set on this locator, else one declared in the game's assembly; a factory declared for
		/// exactly this type wins over one that fits only through covariance.
		/// </summary>
		private object FindFactory(Type type)
		{
			IServiceFactory set = factories.FirstOrDefault(f => Serves(f.GetType(), type, true))
				?? factories.FirstOrDefault(f => Serves(f.GetType(), type, false));
			if (set != null)
			{
				return set;
			}
			Type[] candidates = FactoryTypes.Where(f => Serves(f, type, true)).ToArray();
			if (candidates.Length == 0)
			{
				candidates = FactoryTypes.Where(f => Serves(f, type, false)).ToArray();
			}
			Type factoryType = candidates.FirstOrDefault();
			if (factoryType == null)
			{
				return null;
			}
			if (typeof(IService).IsAssignableFrom(factoryType))
			{
				return Get(factoryType);
			}
			return Activator.CreateInstance(factoryType);
		}

		private static bool Serves(Type factoryType, Type serviceType, bool exactly)
		{
			return factoryType.GetInterfaces().Any(i => i.IsGenericType
				&& i.GetGenericTypeDefinition() == typeof(IServiceFactory<>)
				&& (exactly ? i.GetGenericArguments()[0] == serviceType : serviceType.IsAssignableFrom(i.GetGenericArguments()[0])));
		}

		private static Type[] factoryTypes;

		private static IEnumerable<Type> FactoryTypes
		{
			get
			{
				if (factoryTypes == null)
				{
					factoryTypes = typeof(GlobalServiceLocator).Assembly.GetTypes()
						.Where(t => !t.IsAbstract && typeof(IServiceFactory).IsAssignableFrom(t))
						.ToArray();
				}
				return factoryTypes;
			}
		}

		#endregion
	}
}
