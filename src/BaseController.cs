using com.branevia.platform;
using UnityEngine;

public class BaseController : MonoBehaviour
{
	#region properties
	private BaseView _view;

	public virtual bool IsVisible
	{
		get { return _view == null ? false : _view.IsVisible; }
	}
	#endregion

	#region class internal properties
	protected virtual string m_path
	{
		get { return string.Empty; }
	}

	protected BaseView m_view
	{
		get 
		{ 
			if(_view == null)
			{
				InitializeView();
			}

			return _view; 
		}
	}
	#endregion

	#region Unity overrides

	protected virtual void Start()
	{
		InitializeView();
	}

	#endregion

	#region view management

	protected static BaseView GetView(string p_path, Transform p_transform)
	{
		Transform t = p_transform.Find(p_path);

		if (t == null)
		{
			Debug.LogError(string.Format("Couldn't find view at path={0}", p_path));
			return null;
		}

		return t.GetComponent<BaseView>();
	}

	private void InitializeView()
	{
		_view = GetView(m_path, RRApplication.Instance.UI.IngameUITransform);

		if (_view != null)
		{
			_view.SetController(this);
		}
	}

	/// <summary>
	/// Called when the controller game object is enabled.
	/// </summary>
	internal virtual void OnViewEnabled()
	{
	}

	/// <summary>
	/// Called when the controller game object is disabled.
	/// </summary>
	internal virtual void OnViewDisabled()
	{

	}

	/// <summary>
	/// Show view and all children.
	/// </summary>
	public virtual void Show()
	{
		if(IsVisible || _view == null)
		{
			return;
		}

		_view.Show();
	}

	/// <summary>
	/// Hide view and all children.
	/// </summary>
	public virtual void Hide()
	{
		if(!IsVisible || _view == null)
		{
			return;
		}

		_view.Hide();
	}
	#endregion 	
}
