/*
 * Base for work that runs on its own background thread. The constructor creates the thread, Start
 * launches it once, and the thread calls the subclass's Run. Cleanup aborts the thread if it is
 * still running and swallows any exception.
 */
using System;
using System.Threading;

namespace Calranex.ClickToCall.Common.Core
{
	/// <summary/>
	public abstract class TaskBase
	{
		private Thread			taskThread;
		private string			name;
	
		protected abstract void Run();
	
		/// <summary/>
		public string Name
		{
			get{ return name; }
		}
	
		/// <summary/>
		public bool IsThreadAlive 
		{
			// IsAlive is false both before Start and after Run returns.
			get { return taskThread.IsAlive; }
		}
	
		/// <summary/>
		public TaskBase(string taskName, string displayName)
		{
			name = taskName;
			taskThread = new Thread(new ThreadStart(InternalRunHook));
			// As a background thread, it will not keep the process alive once the foreground
			// threads exit.
			taskThread.IsBackground = true;
			taskThread.Name			= taskName;
		}
	
		/// <summary/>
		public virtual bool Start()
		{
			// Calling Start a second time throws ThreadStateException, because a Thread can only
			// be started once.
			taskThread.Start();
			return true; 
		}

		/// <summary/>
		public virtual void Cleanup()
		{
			if(taskThread.IsAlive)
			{
				try
				{
					if(taskThread.IsAlive)
						taskThread.Abort();
				}
				catch(Exception) {}
			}
		}

		/// <summary/>
		private void InternalRunHook()
		{
			Run();
		}

	} // end of TaskBase

}
