/*
 * Exposes one named, writable property of type T whose value lives in the descriptor itself, not
 * in the component, so every component read or written through the same instance shares one value.
 * SetValue checks the incoming value against T, stores it and then raises the value-changed
 * notification; ResetValue routes through SetValue with default(T).
 */
using System;
using System.ComponentModel;

namespace Core.Lib.DynamicViewModels
{
  /// <summary>
  /// T is the property's declared type; ComponentType is whatever type the caller passes in.
  /// </summary>
  public class DynamicPropertyDescriptor<T> : PropertyDescriptor
  {
    T _value;
    Type _type;
    Type _componentType;

    /// <summary>
    /// A property named propertyName of type T, added to a view model of type componentType
    /// (the DynamicViewModel passes its own type here).
    /// </summary>
    public DynamicPropertyDescriptor( string propertyName , Type componentType )
      : base( propertyName , null )
    {
      _type = typeof( T );
      _componentType = componentType;
    }

    public override Type ComponentType
    {
      get { return _componentType; }
    }

    public override bool IsReadOnly
    {
      get { return false; }
    }

    public override Type PropertyType
    {
      get { return _type; }
    }

    public override bool CanResetValue( object component )
    {
      return true;
    }

    public override object GetValue( object component )
    {
      // The component argument is ignored, because the value is kept in this instance rather than
      // read from the component.
      return _value;
    }

    public override void ResetValue( object component )
    {
      // For a non-nullable value type such as int this stores 0; for a reference type or Nullable
      // it stores null.
      SetValue( component , default( T ) );
    }
    public override void SetValue( object component , object value )
    {
      // Null when T is not Nullable<U>, otherwise U, so int? gives int.
      Type _actualType = Nullable.GetUnderlyingType( _type );

      if ( value != null )
      {
        if ( this._type.IsAssignableFrom( value.GetType() ) )
          _value = (T)value;
        else if ( _actualType == null )
          throw new Exception( "Value PropertyType must be nullable" );
        else if ( value.GetType().IsAssignableFrom( _actualType ) )
          _value = (T)value;
        else
          throw new Exception( "Value PropertyType must be nullable" );
      }
      else if ( _type.IsValueType && _actualType == null )
        throw new Exception( "Value PropertyType must be nullable" );

      _value = (T)value;
      // Handlers registered for this component through AddValueChanged are notified, and only
      // after the store succeeded.
      OnValueChanged( component , new PropertyValueChangedEventArgs( Name , _value ) );

    }

    public override bool ShouldSerializeValue( object component )
    {
      return true;
    }
  }
}
