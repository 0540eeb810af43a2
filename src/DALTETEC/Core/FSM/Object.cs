// DALTETEC library: a finite state machine. Each state has an enter, an exec and an exit function, called with the
// object itself and the game's total time.
using System.Collections.Generic;

namespace DALTETEC.Core.FSM
{
	public class Object<TSelf, TState> where TSelf : Object<TSelf, TState>
	{
		public delegate void Function(TSelf self, float time);

		protected class StateFunctions
		{
			public Function enter;
			public Function exec;
			public Function exit;
		}

		protected Dictionary<TState, StateFunctions> states = new Dictionary<TState, StateFunctions>();
		protected StateFunctions current;
		protected TState state;

		public TState State
		{
			get { return state; }
			set
			{
				// the old state's exit, then the new state's enter, at once (also when the state is the same)
				StateFunctions next = states[value];
				float time = TimeManager.Instance.MasterSource.TotalTime;
				if (current != null)
					current.exit((TSelf)this, time);
				state = value;
				current = next;
				current.enter((TSelf)this, time);
			}
		}

		public void AddState(TState s, Function enter, Function exec, Function exit)
		{
			StateFunctions functions = new StateFunctions();
			functions.enter = enter;
			functions.exec = exec;
			functions.exit = exit;
			states[s] = functions;
		}

		public void Update()
		{
			if (current != null)
				current.exec((TSelf)this, TimeManager.Instance.MasterSource.TotalTime);
		}
	}
}
