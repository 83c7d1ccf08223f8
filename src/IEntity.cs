using UnityEngine;

/// <summary>
/// Why bother? But some method call pattern would be better than scattered Com() all over the place
/// </summary>
public interface IEntity<T> {

    /// <summary>
    /// Message handler; param carries the arguments for each message, and the result type depends
    /// on the message.
    /// </summary>
    object ProcessMsg (T msg, params object[] param);
}
