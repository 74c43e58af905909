using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenlavan
{
	/// <summary>
	/// A scene is a component on its own GameObject. The parent drives it: StartScene on the first
	/// update after entry, UpdateScene every frame after, sub-scenes after their parent.
	/// Exit or Destroy ends it, then the parent hears of it through EndSubSceneNotify.
	/// </summary>
	public abstract class SceneBase : MonoBehaviour
	{
		public enum SceneStatus
		{
			Entry,
			Update,
			End,
		}

		public enum EndStatus
		{
			Normal,			// Exit
			Succeeded,
			Destroy,		// destroyed without Exit
			RemoveParent,	// removed along with its parent
		}

		/// <summary>
		/// The sub-scenes in entry order; the last one is the front.
		/// </summary>
		public class SubSceneList
		{
			internal readonly List<SceneBase> list = new List<SceneBase>();
			public SceneBase[] Array { get { return list.ToArray(); } }
		}

		public static ExceptionDelegateType ExceptionDelegate;

		protected SceneBase _parentScene;
		protected SubSceneList _subSceneList = new SubSceneList();
		private SceneStatus _status = SceneStatus.Entry;

		public SceneStatus Status { get { return _status; } }
		public SceneBase ParentScene { get { return _parentScene; } }
		public object EntryParam { get; private set; }
		public object Argument { get; private set; }

		protected virtual void StartScene() {}
		protected virtual void UpdateScene() {}
		protected virtual void DestroyScene() {}
		protected virtual void PauseScene() {}
		protected virtual void ResumeScene() {}
		protected virtual void EndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam) {}

		protected virtual void ExceptionScene(Exception e)
		{
			if (ExceptionDelegate != null)
				ExceptionDelegate(e);
			else
				Debug.LogException(e);
		}

		/// <summary>
		/// Back request from outside (footer, back key). By default the scene destroys itself.
		/// </summary>
		public virtual bool RequestCurrentDestroy()
		{
			Destroy(this);
			return true;
		}

		protected virtual void wrappedStartScene() { StartScene(); }
		protected virtual void wrappedUpdateScene() { UpdateScene(); }
		protected virtual void wrappedDestroyScene() { DestroyScene(); }
		protected virtual void wrappedPauseScene() { PauseScene(); }
		protected virtual void wrappedResumeScene() { ResumeScene(); }
		protected virtual void wrappedExceptionScene(Exception e) { ExceptionScene(e); }
		protected virtual void wrappedEndSubSceneNotify(SceneBase endScene, EndStatus endStatus, object resultParam)
		{
			EndSubSceneNotify(endScene, endStatus, resultParam);
		}
		protected virtual void cleanup() {}
		protected virtual object querySetObject(object obj, string key) { return obj; }

		/// <summary>
		/// Runs StartScene once (the root calls this from Start).
		/// </summary>
		protected void ExecuteStartScene()
		{
			if (SceneStatus.Entry != _status) return;
			_status = SceneStatus.Update;
			try
			{
				wrappedStartScene();
			}
			catch (Exception e)
			{
				wrappedExceptionScene(e);
			}
		}

		/// <summary>
		/// One frame of this scene, then of its sub-scenes (the root calls this from Update).
		/// </summary>
		protected void ExecuteUpdateScene()
		{
			if (SceneStatus.Entry == _status)
			{
				ExecuteStartScene();
			}
			else if (SceneStatus.Update == _status)
			{
				try
				{
					wrappedUpdateScene();
				}
				catch (Exception e)
				{
					wrappedExceptionScene(e);
				}
			}
			foreach (SceneBase sub in _subSceneList.Array)
			{
				if (sub != null && SceneStatus.End != sub._status && SceneStatus.End != _status)
					sub.ExecuteUpdateScene();
			}
		}

		protected T EntrySubScene<T>(object entryParam = null, object argument = null) where T : SceneBase
		{
			return EntrySubScene(typeof(T), entryParam, argument) as T;
		}

		/// <summary>
		/// Makes the scene on a new GameObject under this one; it starts on the next update.
		/// </summary>
		protected SceneBase EntrySubScene(Type type, object entryParam = null, object argument = null)
		{
			if (SceneStatus.End == _status) return null;
			GameObject go = new GameObject(type.Name);
			go.transform.SetParent(transform, false);
			SceneBase scene = go.AddComponent(type) as SceneBase;
			scene._parentScene = this;
			scene.EntryParam = scene.querySetObject(entryParam, "EntryParam");
			scene.Argument = scene.querySetObject(argument, "Argument");
			if (0 == _subSceneList.list.Count)
				wrappedPauseScene();
			_subSceneList.list.Add(scene);
			return scene;
		}

		public T wrappedEntrySubScene<T>(object entryParam = null, object argument = null) where T : SceneBase
		{
			return EntrySubScene<T>(entryParam, argument);
		}

		public SceneBase wrappedEntrySubScene(Type type, object entryParam = null, object argument = null)
		{
			return EntrySubScene(type, entryParam, argument);
		}

		/// <summary>
		/// Ends every sub-scene at the frame's end, so the parent hears each (as Destroy) after
		/// the caller's code has run.
		/// </summary>
		public void wrappedRemoveSubScene()
		{
			foreach (SceneBase sub in _subSceneList.Array)
			{
				if (sub != null) Destroy(sub);
			}
		}

		public T GetSubScene<T>(bool recursive = true) where T : SceneBase
		{
			foreach (SceneBase sub in _subSceneList.list)
			{
				if (sub == null || SceneStatus.End == sub._status) continue;
				T found = sub as T;
				if (found == null && recursive) found = sub.GetSubScene<T>(true);
				if (found != null) return found;
			}
			return null;
		}

		/// <summary>
		/// The front scene below this one (this one when it has no sub-scene).
		/// </summary>
		public SceneBase GetCurrentScene()
		{
			for (int i = _subSceneList.list.Count - 1; i >= 0; --i)
			{
				SceneBase sub = _subSceneList.list[i];
				if (sub != null && SceneStatus.End != sub._status) return sub.GetCurrentScene();
			}
			return this;
		}

		protected void Exit(object resultParam = null)
		{
			end(EndStatus.Normal, resultParam);
		}

		private void end(EndStatus endStatus, object resultParam)
		{
			if (SceneStatus.End == _status) return;
			_status = SceneStatus.End;
			foreach (SceneBase sub in _subSceneList.Array)
			{
				if (sub != null) sub.end(EndStatus.RemoveParent, null);
			}
			try
			{
				wrappedDestroyScene();
				cleanup();
			}
			catch (Exception e)
			{
				wrappedExceptionScene(e);
			}
			if (gameObject != null) Destroy(gameObject);
			SceneBase parent = _parentScene;
			if (parent == null) return;
			parent._subSceneList.list.Remove(this);
			if (0 == parent._subSceneList.list.Count && SceneStatus.End != parent._status)
				parent.wrappedResumeScene();
			parent.wrappedEndSubSceneNotify(this, endStatus, resultParam);
		}

		protected void OnDestroy()
		{
			end(EndStatus.Destroy, null);
		}
	}
}
