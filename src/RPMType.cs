//Identifica el tipo de RPM
public enum RPMType
{
    /// <summary>
    /// None is the default value (0) for an unset field of this type.
    /// </summary>
    None,
    Bus,
    Van
}
