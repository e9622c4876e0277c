namespace Utils {
	/// <summary>
	/// An item of an update queue keeps its own links; prev is null while it is in no queue.
	/// </summary>
	public interface IUpdatable {
		IUpdatable prev { get; set; }
		IUpdatable next { get; set; }
		void DoUpdate();
	}

	public interface ILateUpdatable {
		ILateUpdatable prev { get; set; }
		ILateUpdatable next { get; set; }
		void DoLateUpdate();
	}

	public interface IFixedUpdatable {
		IFixedUpdatable prev { get; set; }
		IFixedUpdatable next { get; set; }
		void DoFixedUpdate();
	}

	/// <summary>
	/// head is the first item of the ring, current the item the running walk stands on.
	/// </summary>
	public interface IUpdateQueue {
		IUpdatable head { get; set; }
		IUpdatable current { get; set; }
	}

	public interface ILateUpdateQueue {
		ILateUpdatable head { get; set; }
		ILateUpdatable current { get; set; }
	}

	public interface IFixedUpdateQueue {
		IFixedUpdatable head { get; set; }
		IFixedUpdatable current { get; set; }
	}
}
