/*
 * Generic wrapper over WeakReference whose Obj property returns the target cast to T. Cast builds
 * a new weak pointer to the same object under a derived type.
 */
using System;

namespace Utils{
	public class WPtr<T> : WeakReference {		//弱指针，通过判断弱指针的Target是null，就可以知道弱指针指向的对象已经被销毁了
		public WPtr(T obj) : base(obj) {
		}

		public T Obj { get { return (T) Target; } }

		public WPtr<NT> Cast<NT>() where NT : T {	//指针类型转换
			return new WPtr<NT>((NT)Obj);
		}
	}
}
