// Stand-in for the Silverlight Toolkit's WeakEventListener: forwards an event to an instance held only weakly,
// and detaches itself once that instance is gone.
namespace System.Windows.Controls
{
	public class WeakEventListener<TInstance, TSource, TEventArgs> where TInstance : class
	{
		readonly WeakReference weakInstance;

		public WeakEventListener(TInstance instance)
		{
			weakInstance = new WeakReference(instance);
		}

		public Action<TInstance, TSource, TEventArgs> OnEventAction { get; set; }

		public Action<WeakEventListener<TInstance, TSource, TEventArgs>> OnDetachAction { get; set; }

		public void OnEvent(TSource source, TEventArgs eventArgs)
		{
			var target = (TInstance)weakInstance.Target;
			if (target != null)
				OnEventAction?.Invoke(target, source, eventArgs);
			else
				Detach();
		}

		public void Detach()
		{
			if (OnDetachAction != null)
			{
				OnDetachAction(this);
				OnDetachAction = null;
			}
		}
	}
}
