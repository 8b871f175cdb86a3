// Stand-in for Zenject, which no registry serves: singletons per type and id, injected by reflection.
using System.Reflection;
using UnityEngine;

namespace Zenject;

public class InjectAttribute : Attribute
{
	public object Id;
}

public interface IInitializable
{
	void Initialize();
}

public abstract class MonoInstaller : MonoBehaviour
{
	public DiContainer Container;

	public abstract void InstallBindings();
}

public class ConcreteBinder
{
	internal Type Type;
	internal Type[] Contracts;
	internal object Id, Instance;

	public ConcreteBinder WithId(object id)
	{
		Id = id;
		return this;
	}

	public ConcreteBinder FromInstance(object instance)
	{
		Instance = instance;
		return this;
	}

	/// <summary>
	/// This method is empty in this stub, because every binding here already keeps one shared
	/// instance, the scope that Zenject's AsSingle sets.
	/// </summary>
	public void AsSingle()
	{
	}
}

public class DiContainer
{
	const BindingFlags MEMBERS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
	readonly List<ConcreteBinder> bindings = new List<ConcreteBinder>();

	public ConcreteBinder Bind<T>() => Add(typeof(T), typeof(T));

	public ConcreteBinder BindInterfacesAndSelfTo<T>() => Add(typeof(T), typeof(T).GetInterfaces().Append(typeof(T)).ToArray());

	public T Resolve<T>() => (T)Resolve(typeof(T), null);

	public List<T> ResolveAll<T>() => bindings.Where(b => b.Contracts.Contains(typeof(T))).Select(b => (T)Instance(b)).ToList();

	public void Inject(object target)
	{
		foreach (var field in target.GetType().GetFields(MEMBERS))
		{
			var inject = field.GetCustomAttribute<InjectAttribute>();
			if (inject != null)
			{
				field.SetValue(target, Resolve(field.FieldType, inject.Id));
			}
		}
		foreach (var method in target.GetType().GetMethods(MEMBERS).Where(m => m.IsDefined(typeof(InjectAttribute))))
		{
			// Inject methods get no arguments here, unlike Zenject, which resolves their
			// parameters.
			method.Invoke(target, null);
		}
	}

	ConcreteBinder Add(Type type, params Type[] contracts)
	{
		var binding = new ConcreteBinder { Type = type, Contracts = contracts };
		bindings.Add(binding);
		return binding;
	}

	object Resolve(Type type, object id) => Instance(bindings.Single(b => b.Contracts.Contains(type) && Equals(b.Id, id)));

	object Instance(ConcreteBinder binding)
	{
		if (binding.Instance == null)
		{
			// Kept before injecting, so that classes that inject each other share it.
			binding.Instance = Activator.CreateInstance(binding.Type);
			Inject(binding.Instance);
		}
		return binding.Instance;
	}
}
