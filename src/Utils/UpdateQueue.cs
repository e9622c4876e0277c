/*
 * Runs registered objects each frame from a single hidden MonoBehaviour, using three separate
 * lists: Update, LateUpdate and FixedUpdate. Each list is a circular doubly linked list threaded
 * through the objects' own prev/next fields. A non-null prev marks membership. The queue keeps
 * head and current, the node now running. Add, Insert and Remove keep current pointing at the node
 * that should run next, so objects may leave the queue during their own update without breaking
 * the walk. Static overloads without a queue argument use the shared instance, so Require must
 * have created it first.
 */
using System;
using UnityEngine;

namespace Utils {
	public class UpdateQueue : MonoBehaviour, IUpdateQueue, ILateUpdateQueue, IFixedUpdateQueue {
		/// <summary>
		/// Shared instance used by the static overloads that take no queue argument.
		/// </summary>
		static UpdateQueue _instance;
		static int _requireCount;

		/// <summary>
		/// The first call creates the host GameObject. AddComponent runs Awake at once, so
		/// _instance is set before this returns.
		/// </summary>
		public static void Require() {
			if (_requireCount == 0 && _instance == null) {
				var go = new GameObject("UpdateQueue");
				go.AddComponent<UpdateQueue>();
			}
			++_requireCount;
		}

		public static void Release() {
			--_requireCount;
			if (_requireCount == 0 && _instance != null) {
			}
		}

		/// <summary>
		/// Add, Insert, Remove and Clear keep prev non-null exactly while the object is linked into
		/// a queue.
		/// </summary>
		public static bool IsUpdating(IUpdatable updatable) {
			return updatable.prev != null;
		}

		/// <summary>
		/// The head runs first. If current still points at it afterwards, the walk moves along next
		/// until it gets back to queue.head. queue.head is read again on each loop, so a new head
		/// is respected.
		/// </summary>
		public static void Update(IUpdateQueue queue) {//Update函数遍历所有执行并且相关的队列操作怎么都不会有问题；而Awake/Destroy/Start调用太频繁，代价太大，就不用这种模式
			var current = queue.head;
			if (current != null) {
				for (;;) {
					queue.current = current;
					try {
						current.DoUpdate();
					} catch(Exception ex) {
						Debug.LogException(ex);
					}
					// A different current means the node just run was removed or moved, and Remove
					// or Insert has already set current to the node that should run next.
					var next = queue.current;
					if (next == current) {
						var node = current.next;
						if (node != current) {
							queue.current = node;
							do {
								try {
									node.DoUpdate();
								} catch(Exception ex) {
									Debug.LogException(ex);
								}
								next = queue.current;
								if (next == node) {
									node = node.next;
									queue.current = node;
								} else {
									// The next node is taken from current rather than node.next,
									// because the removed node's links are now null.
									node = next;
								}
							} while (node != queue.head);
						}
						break;
					} else if (next != null) {
						current = next;
						continue;
					}
					// current is null: the queue was emptied or cleared during the update.
					break;
				}
			}
		}

		public static void AddToUpdateQueue(IUpdatable updatable) {
			AddToUpdateQueue(_instance, updatable);
		}

		/// <summary>
		/// Appends before head, which is the tail position, because head.prev is the last node.
		/// Adding A, then B, then C runs them as A, B, C. An object that is already queued is
		/// ignored.
		/// </summary>
		public static void AddToUpdateQueue(IUpdateQueue queue, IUpdatable updatable) {
			if (updatable.prev == null) {
				var head = queue.head;
				if (head != null) {
					var node = head.prev;
					node.next = updatable;
					head.prev = updatable;
					updatable.next = head;
					updatable.prev = node;
				} else {
					updatable.next = updatable;
					updatable.prev = updatable;
					queue.head = updatable;
				}
			}
		}

		public static void InsertToUpdateQueue(IUpdatable updatable, IUpdatable beforeUpdatable) {
			InsertToUpdateQueue(_instance, updatable, beforeUpdatable);
		}

		/// <summary>
		/// Moves or adds updatable so it runs just before beforeUpdatable. beforeUpdatable must
		/// already be queued, since its prev is dereferenced. If it is the head, updatable becomes
		/// the new head and runs first.
		/// </summary>
		public static void InsertToUpdateQueue(IUpdateQueue queue, IUpdatable updatable, IUpdatable beforeUpdatable) {
			var head = queue.head;
			var node = updatable.prev;
			if (node != null) {
				// A queued head is left where it is.
				if (updatable == head) {
					return;
				}
				var next = updatable.next;
				// Already directly before the target, so nothing changes.
				if (next == beforeUpdatable) {
					return;
				}
				// If the node being moved is running now, the traversal continues from its old
				// successor.
				if (updatable == queue.current) {
					queue.current = next;
				}
				node.next = next;
				next.prev = node;
			}
			node = beforeUpdatable.prev;
			node.next = updatable;
			beforeUpdatable.prev = updatable;
			updatable.next = beforeUpdatable;
			updatable.prev = node;
			if (head == beforeUpdatable) {
				queue.head = updatable;
			}
		}

		public static void RemoveFromUpdateQueue(IUpdatable updatable) {
			RemoveFromUpdateQueue(_instance, updatable);
		}

		/// <summary>
		/// Unlinks updatable and clears its links so IsUpdating turns false. Calling it on an
		/// object that is not queued does nothing.
		/// </summary>
		public static void RemoveFromUpdateQueue(IUpdateQueue queue, IUpdatable updatable) {
			var node = updatable.prev;
			if (node != null) {// != null才需要删除
				// A node whose prev is itself is the only member, so the queue becomes empty.
				if (node == updatable) {
					queue.head = null;
					queue.current = null;
				} else {
					var next = updatable.next;
					node.next = next;
					next.prev = node;
					if (queue.head == updatable) {
						queue.head = next;
					}
					// If the node removed is running now, current moves to its successor so the
					// traversal goes on from there.
					if (queue.current == updatable) {
						queue.current = next;
					}
				}
				updatable.next = null;
				updatable.prev = null;
			}
		}

		public static void ClearUpdateQueue() {
			ClearUpdateQueue(_instance);
		}

		/// <summary>
		/// Clearing current makes a running Update stop after the node now executing.
		/// </summary>
		public static void ClearUpdateQueue(IUpdateQueue queue) {
			queue.current = null;
			var head = queue.head;
			if (head != null) {
				queue.head = null;
				var node = head.next;//自身获取后释放索引，用于removed-loop检查
				head.prev = null;
				head.next = null;
				while (node != head) {
					node.prev = null;
					var next = node.next;
					node.next = null;
					node = next;
				}
			}
		}

		/// <summary>
		/// Explicit interface storage; each queue type keeps its own head and current on this one
		/// component.
		/// </summary>
		IUpdatable IUpdateQueue.head { get; set; }

		IUpdatable IUpdateQueue.current { get; set; }

		/// <summary>
		/// Unity calls this once per frame; the static Update does the walk.
		/// </summary>
		void Update() {
			Update(this);
		}
		
		
		
		
		public static bool IsLateUpdating(ILateUpdatable updatable) {
			return updatable.prev != null;
		}
		
		/// <summary>
		/// Same traversal as Update, calling DoLateUpdate on the late list.
		/// </summary>
		public static void LateUpdate(ILateUpdateQueue queue) {//Update函数遍历所有执行并且相关的队列操作怎么都不会有问题；而Awake/Destroy/Start调用太频繁，代价太大，就不用这种模式
			var current = queue.head;
			if (current != null) {
				for (;;) {
					queue.current = current;
					try {
						current.DoLateUpdate();
					} catch(Exception ex) {
						Debug.LogException(ex);
					}
					var next = queue.current;
					if (next == current) {
						var node = current.next;
						if (node != current) {
							queue.current = node;
							do {
								try {
									node.DoLateUpdate();
								} catch(Exception ex) {
									Debug.LogException(ex);
								}
								next = queue.current;
								if (next == node) {
									node = node.next;
									queue.current = node;
								} else {
									node = next;
								}
							} while (node != queue.head);
						}
						break;
					} else if (next != null) {
						current = next;
						continue;
					}
					break;
				}
			}
		}
		
		public static void AddToLateUpdateQueue(ILateUpdatable updatable) {
			AddToLateUpdateQueue(_instance, updatable);
		}
		
		/// <summary>
		/// Same tail append as AddToUpdateQueue, for the late list.
		/// </summary>
		public static void AddToLateUpdateQueue(ILateUpdateQueue queue, ILateUpdatable updatable) {
			if (updatable.prev == null) {
				var head = queue.head;
				if (head != null) {
					var node = head.prev;
					node.next = updatable;
					head.prev = updatable;
					updatable.next = head;
					updatable.prev = node;
				} else {
					updatable.next = updatable;
					updatable.prev = updatable;
					queue.head = updatable;
				}
			}
		}
		
		public static void InsertToLateUpdateQueue(ILateUpdatable updatable, ILateUpdatable beforeUpdatable) {
			InsertToLateUpdateQueue(_instance, updatable, beforeUpdatable);
		}
		
		/// <summary>
		/// Same move-before logic as InsertToUpdateQueue; beforeUpdatable must already be queued.
		/// </summary>
		public static void InsertToLateUpdateQueue(ILateUpdateQueue queue, ILateUpdatable updatable, ILateUpdatable beforeUpdatable) {
			var head = queue.head;
			var node = updatable.prev;
			if (node != null) {
				if (updatable == head) {
					return;
				}
				var next = updatable.next;
				if (next == beforeUpdatable) {
					return;
				}
				if (updatable == queue.current) {
					queue.current = next;
				}
				node.next = next;
				next.prev = node;
			}
			node = beforeUpdatable.prev;
			node.next = updatable;
			beforeUpdatable.prev = updatable;
			updatable.next = beforeUpdatable;
			updatable.prev = node;
			if (head == beforeUpdatable) {
				queue.head = updatable;
			}
		}
		
		public static void RemoveFromLateUpdateQueue(ILateUpdatable updatable) {
			RemoveFromLateUpdateQueue(_instance, updatable);
		}
		
		/// <summary>
		/// Same unlinking and current handling as RemoveFromUpdateQueue.
		/// </summary>
		public static void RemoveFromLateUpdateQueue(ILateUpdateQueue queue, ILateUpdatable updatable) {
			var node = updatable.prev;
			if (node != null) {// != null才需要删除
				if (node == updatable) {
					queue.head = null;
					queue.current = null;
				} else {
					var next = updatable.next;
					node.next = next;
					next.prev = node;
					if (queue.head == updatable) {
						queue.head = next;
					}
					if (queue.current == updatable) {
						queue.current = next;
					}
				}
				updatable.next = null;
				updatable.prev = null;
			}
		}
		
		public static void ClearLateUpdateQueue() {
			ClearLateUpdateQueue(_instance);
		}
		
		public static void ClearLateUpdateQueue(ILateUpdateQueue queue) {
			queue.current = null;
			var head = queue.head;
			if (head != null) {
				queue.head = null;
				var node = head.next;//自身获取后释放索引，用于removed-loop检查
				head.prev = null;
				head.next = null;
				while (node != head) {
					node.prev = null;
					var next = node.next;
					node.next = null;
					node = next;
				}
			}
		}
		
		ILateUpdatable ILateUpdateQueue.head { get; set; }
		
		ILateUpdatable ILateUpdateQueue.current { get; set; }
		
		void LateUpdate() {
			LateUpdate(this);
		}
		
		
		public static bool IsFixedUpdating(IFixedUpdatable updatable) {
			return updatable.prev != null;
		}
		
		/// <summary>
		/// Same traversal as Update, calling DoFixedUpdate on the fixed-step list at Unity's
		/// physics rate.
		/// </summary>
		public static void FixedUpdate(IFixedUpdateQueue queue) {//Update函数遍历所有执行并且相关的队列操作怎么都不会有问题；而Awake/Destroy/Start调用太频繁，代价太大，就不用这种模式
			var current = queue.head;
			if (current != null) {
				for (;;) {
					queue.current = current;
					try {
						current.DoFixedUpdate();
					} catch(Exception ex) {
						Debug.LogException(ex);
					}
					var next = queue.current;
					if (next == current) {
						var node = current.next;
						if (node != current) {
							queue.current = node;
							do {
								try {
									node.DoFixedUpdate();
								} catch(Exception ex) {
									Debug.LogException(ex);
								}
								next = queue.current;
								if (next == node) {
									node = node.next;
									queue.current = node;
								} else {
									node = next;
								}
							} while (node != queue.head);
						}
						break;
					} else if (next != null) {
						current = next;
						continue;
					}
					break;
				}
			}
		}
		
		public static void AddToFixedUpdateQueue(IFixedUpdatable updatable) {
			AddToFixedUpdateQueue(_instance, updatable);
		}
		
		/// <summary>
		/// Same tail append as AddToUpdateQueue, for the fixed-step list.
		/// </summary>
		public static void AddToFixedUpdateQueue(IFixedUpdateQueue queue, IFixedUpdatable updatable) {
			if (updatable.prev == null) {
				var head = queue.head;
				if (head != null) {
					var node = head.prev;
					node.next = updatable;
					head.prev = updatable;
					updatable.next = head;
					updatable.prev = node;
				} else {
					updatable.next = updatable;
					updatable.prev = updatable;
					queue.head = updatable;
				}
			}
		}
		
		public static void InsertToFixedUpdateQueue(IFixedUpdatable updatable, IFixedUpdatable beforeUpdatable) {
			InsertToFixedUpdateQueue(_instance, updatable, beforeUpdatable);
		}
		
		/// <summary>
		/// Same move-before logic as InsertToUpdateQueue, for the fixed-step list.
		/// </summary>
		public static void InsertToFixedUpdateQueue(IFixedUpdateQueue queue, IFixedUpdatable updatable, IFixedUpdatable beforeUpdatable) {
			var head = queue.head;
			var node = updatable.prev;
			if (node != null) {
				if (updatable == head) {
					return;
				}
				var next = updatable.next;
				if (next == beforeUpdatable) {
					return;
				}
				if (updatable == queue.current) {
					queue.current = next;
				}
				node.next = next;
				next.prev = node;
			}
			node = beforeUpdatable.prev;
			node.next = updatable;
			beforeUpdatable.prev = updatable;
			updatable.next = beforeUpdatable;
			updatable.prev = node;
			if (head == beforeUpdatable) {
				queue.head = updatable;
			}
		}
		
		public static void RemoveFromFixedUpdateQueue(IFixedUpdatable updatable) {
			RemoveFromFixedUpdateQueue(_instance, updatable);
		}
		
		public static void RemoveFromFixedUpdateQueue(IFixedUpdateQueue queue, IFixedUpdatable updatable) {
			var node = updatable.prev;
			if (node != null) {// != null才需要删除
				if (node == updatable) {
					queue.head = null;
					queue.current = null;
				} else {
					var next = updatable.next;
					node.next = next;
					next.prev = node;
					if (queue.head == updatable) {
						queue.head = next;
					}
					if (queue.current == updatable) {
						queue.current = next;
					}
				}
				updatable.next = null;
				updatable.prev = null;
			}
		}
		
		public static void ClearFixedUpdateQueue() {
			ClearFixedUpdateQueue(_instance);
		}
		
		public static void ClearFixedUpdateQueue(IFixedUpdateQueue queue) {
			queue.current = null;
			var head = queue.head;
			if (head != null) {
				queue.head = null;
				var node = head.next;//自身获取后释放索引，用于removed-loop检查
				head.prev = null;
				head.next = null;
				while (node != head) {
					node.prev = null;
					var next = node.next;
					node.next = null;
					node = next;
				}
			}
		}
		
		IFixedUpdatable IFixedUpdateQueue.head { get; set; }
		
		IFixedUpdatable IFixedUpdateQueue.current { get; set; }
		
		void FixedUpdate() {
			FixedUpdate(this);
		}

		/// <summary>
		/// A second copy destroys itself so only one host exists. DontDestroyOnLoad keeps the
		/// queues alive across scene loads.
		/// </summary>
		void Awake() {
			if (_instance != null) {
				Destroy(gameObject);
				return;
			}
			_instance = this;
			DontDestroyOnLoad(this);
		}

		/// <summary>
		/// Unlinks every object from all three lists, so after the host is gone they all report not
		/// updating.
		/// </summary>
		void OnDestroy() {
			if (ReferenceEquals(_instance, this)) {
				_instance = null;
			}
			ClearUpdateQueue(this);
			ClearLateUpdateQueue(this);
			ClearFixedUpdateQueue(this);
		}
	}
}
