namespace Evlarix.Business.Services
{
  #region Using Directives

  using System;
  using System.Runtime.Serialization;

  #endregion
  //--------------------------------------------------------------------
  //	DataException - Select command for Table is empty
  //--------------------------------------------------------------------
  [Serializable()]
  public class DataSetEmptyException : Exception
  {
    private string cmd;
    public DataSetEmptyException() { }
    public DataSetEmptyException(string message) : base(message) { }
    public DataSetEmptyException(string message, Exception inner) : base(message, inner) { }
    /// <summary>
    /// Only this overload sets Command; the other constructors leave it null until the property is
    /// assigned.
    /// </summary>
    public DataSetEmptyException(string message, string cmdStr) : base(message) { Command = cmdStr; }
    /// <summary>
    /// The serialization constructor hands info and context to the base Exception to rebuild its
    /// state, and restores Command.
    /// </summary>
    protected DataSetEmptyException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    { cmd = info.GetString("Command"); }
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("Command", cmd);
    }
    public string Command
    {
      get { return cmd; }
      set { cmd = value; }
    }
  }
}
