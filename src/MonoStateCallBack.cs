/*
 * Forwards Unity lifecycle messages to Lua. Each setter stores a LuaFunction, and the matching
 * Unity message calls it, with this component as the only argument, when one is set. The functions
 * are independent and can be replaced, or cleared with null, at any time. While set, the update
 * hooks call into Lua on every frame, fixed step or late frame.
 */
using UnityEngine;
using LuaInterface;

/// <summary>
/// 声明周期回调函数
/// 可放在任何物体上用于回调Mono的生命周期函数给Lua层调用
/// </summary>
public class MonoStateCallBack : MonoBehaviour
{
    private LuaFunction AwakeFunction;
    private LuaFunction StartFunction;
    private LuaFunction OnEnableFunction;
    private LuaFunction FixedUpdateFunction;
    private LuaFunction UpdateFunction;
    private LuaFunction LateUpdateFunction;
    private LuaFunction OnDisableFunction;
    private LuaFunction OnDestroyFunction;

    public void SetAwakeFunction(LuaFunction AwakeFunction)
    {
        this.AwakeFunction = AwakeFunction;
    }

    /// <summary>
    /// Stores the function called from OnEnable, which runs each time the object becomes active.
    /// </summary>
    public void SeOnEnableFunction(LuaFunction OnEnableFunction)
    {
        this.OnEnableFunction = OnEnableFunction;
    }

    public void SetStartFunction(LuaFunction StartFunction)
    {
        this.StartFunction = StartFunction;
    }

    public void SetFixedUpdateFunction(LuaFunction FixedUpdateFunction)
    {
        this.FixedUpdateFunction = FixedUpdateFunction;
    }

    public void SetUpdateFunction(LuaFunction UpdateFunction)
    {
        this.UpdateFunction = UpdateFunction;
    }

    public void SetLateUpdateFunction(LuaFunction LateUpdateFunction)
    {
        this.LateUpdateFunction = LateUpdateFunction;
    }

    public void SetOnDisableFunction(LuaFunction OnDisableFunction)
    {
        this.OnDisableFunction = OnDisableFunction;
    }

    public void SetOnDestroyFunction(LuaFunction OnDestroyFunction)
    {
        this.OnDestroyFunction = OnDestroyFunction;
    }

    /// <summary>
    /// Unity runs Awake, and OnEnable on an active object, while the component is being added.
    /// These therefore reach Lua only if their functions are already set at that point, for example
    /// when the component was added to an inactive object.
    /// </summary>
    private void Awake()
    {
        if (AwakeFunction != null)
        {
            AwakeFunction.Call(this);
        }
    }

    private void Start()
    {
        if (StartFunction != null)
        {
            StartFunction.Call(this);
        }
    }

    private void OnEnable()
    {
        if (OnEnableFunction != null)
        {
            OnEnableFunction.Call(this);
        }
    }

    private void FixedUpdate()
    {
        if (FixedUpdateFunction != null)
        {
            FixedUpdateFunction.Call(this);
        }
    }

    /// <summary>
    /// Runs once per rendered frame. FixedUpdate runs per physics step, and LateUpdate runs after
    /// all Update calls.
    /// </summary>
    private void Update()
    {
        if (UpdateFunction != null)
        {
            UpdateFunction.Call(this);
        }
    }

    private void LateUpdate()
    {
        if (LateUpdateFunction != null)
        {
            LateUpdateFunction.Call(this);
        }
    }

    private void OnDisable()
    {
        if (OnDisableFunction != null)
        {
            OnDisableFunction.Call(this);
        }
    }

    /// <summary>
    /// Runs once when the component or its object is destroyed, after OnDisable if it was enabled.
    /// </summary>
    private void OnDestroy()
    {
        if (OnDestroyFunction != null)
        {
            OnDestroyFunction.Call(this);
        }
    }
}
