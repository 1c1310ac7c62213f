/*
 * Base for taxonomy elements built on WPF dependency objects, where every instance the constructor
 * builds is registered in the static FullElements dictionary under its Guid so that elements can
 * refer to each other across the taxonomy. Name and Description are dependency properties whose
 * change callback refuses edits on read-only elements and then calls virtual hooks, while SetValue
 * and GetValue move each access onto the element's dispatcher thread. Clone clears the static
 * OldObjectClonedObjet map and then lets GenericClone copy public fields and properties through
 * reflection, reusing one copy for each element met more than once. GetDependants and
 * UpdateDependents walk the same public members: the first collects reachable elements, the second
 * makes references with equal Guids point to one instance. The registry and the clone map are
 * static, so every element and every clone shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    /// <summary>
    /// Clase que representa un elemento que compone la taxonomía de Gioconda, este
    /// incluye objetos como Ocurrencias o contextos
    /// </summary>
    [System.Serializable] 
    public abstract class GiocondaElement : DependencyObject, System.ICloneable
    {
        // <summary>
        // Determines if during the execution the new objetct are stored in the object  database of preferences.
        // </summary>
        private static bool _savePersistantObjects = false; ///<value>This value indicate is when a clone is perfomed the new object is stored in the data base, in this implementation this value is disabled</value>
        /// <summary>
        /// Key under which this element sits in FullElements; the constructor and the Guid setter
        /// keep the field and the registry in step.
        /// </summary>
        private System.Guid _guid;//<value>The guid identify unic the element in a taxonomy</value>.
        /// <summary>
        /// Consulted by OnChangedProperty, which refuses Name and Description changes while it is
        /// true; the field itself guards nothing else.
        /// </summary>
        private bool _readOnly; ///<value>Determines is a element has ben marked as a read only element</value>. 

        #region Abstract Members

        /// <summary>
        /// Get the icon that represents the object in a Tree View
        /// </summary>
        public abstract BitmapSource Icon { get; }

        #endregion Abstract Members

        #region Public Members
        ///<value>Name's property is used by the elements to text to reference the element</value>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(GiocondaElement), new PropertyMetadata("", new PropertyChangedCallback(OnChangedProperty)));
        ///<value>Description's property is used by the elements to text to declare the funcion of a elemento</value>
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(GiocondaElement), new PropertyMetadata("", new PropertyChangedCallback(OnChangedProperty)));

        /// <summary>
        /// Represents a dictionary of objects, identified for a guid, this 
        /// value is necessary to allow crossed references in a Gioconda Taxonomy.
        /// </summary>
        public readonly static Dictionary<System.Guid, GiocondaElement> FullElements = new Dictionary<System.Guid, GiocondaElement>();

        /// <summary>
        /// Maps each original element reached during one Clone call to its copy, so an element
        /// referenced from several members is copied once and the copies share it. Clone clears it
        /// first; because it is static, all clones in the process share this one map.
        /// </summary>
        private static readonly Dictionary<GiocondaElement, GiocondaElement> OldObjectClonedObjet = new Dictionary<GiocondaElement, GiocondaElement>();

        public delegate void HasChangedHandler(object sender);
        /// <summary>
        /// Raised only through OnHasChangedHandlerEvent; the property callbacks in this class don't
        /// raise it, so Name and Description edits reach subscribers only if a derived hook does
        /// so.
        /// </summary>
        public event HasChangedHandler HasChanged;
        /// <summary>
        /// Lauch the event has changed, this must be called in all the internal property change of a Gioconda Element.
        /// </summary>
        /// <param name="sender">this</param>
        protected void OnHasChangedHandlerEvent(object sender)
        {
            // With no subscribers the event field is null, and this check avoids calling a null
            // delegate.
            if (HasChanged != null)
                HasChanged(sender);
        }
        /// <summary>
        /// This method was created because c# can not detect a change made in a class piece. In this case
        /// is necessary explicit declare a change and we must add new method call using the same sintax
        /// than OnChangedThisProperty, when we want to add a new element into the element.
        /// </summary>
        public void OnChangedInnerProtperty()
        {
            // Raises HasChanged with this element as sender, for changes that no
            // dependency-property callback sees, such as items added to an inner collection.
            OnHasChangedHandlerEvent(this);
        }
        /// <summary>
        /// Create a instance of a GiocondaElement
        /// </summary>
        /// <param name="ownerProjectionGuid">Guid of the owner Projection. Is necessary to manage the clone proccess</param>
        protected GiocondaElement(System.Guid? ownerProjectionGuid = null)
        {
            // The empty string equals the registered default of both properties, so these
            // assignments change no value and no change callback runs.
            this.Name = string.Empty;
            this.Description = string.Empty;
            // Written to the field directly instead of through the Guid setter, so the registry
            // gets one entry, added below.
            _guid = System.Guid.NewGuid();
            this.ReadOnly = false;
            // GenericClone deep-copies an element reached through a reference only when IsCloned
            // is true or a copy is forced, so every element starts as copyable until a derived
            // type sets this false.
            this.IsCloned = true;
            this.GuidProjection = ownerProjectionGuid;

            // Every instance of a derived type passes through here, including the copies that
            // GenericClone makes with a parameterless constructor, so each copy is registered too.
            // Dictionary.Add throws ArgumentException if the key is already present.
            GiocondaElement.FullElements.Add(this.Guid, this);

        }


        /// <summary>
        /// Implement the name property as misc of the DepedendecyProperty to present
        /// the binding with the inferface. In Other hand... this property is accessed
        /// for all the elements in the taxonomy, due this is possible make improvements 
        /// that help to show a history of the object during the execution of the 
        /// aplication.
        /// </summary>
        public virtual string Name
        {
            // Resolves to this class's GetValue, which marshals the read to the dispatcher thread
            // when needed.
            get { return (string)GetValue(NameProperty); }
            // The stored name is trimmed, so " Edge " becomes "Edge"; a null value throws
            // NullReferenceException at Trim before anything is stored.
            set
            {
                if (ReadOnly && value.Trim() != (string)GetValue(NameProperty))
                    throw new System.FieldAccessException("El campo es de solo lectura.");
                SetValue(NameProperty, value.Trim());
            }
        }

        /// <summary>
        /// Implement the Guid to refenrece the current projection 
        /// </summary>
        public System.Guid? GuidProjection { get; set; }

        /// <summary>
        /// Implement the description property as misc of the DepedendecyProperty to present
        /// the binding with the inferface. In Other hand... this property is accessed
        /// for all the elements in the taxonomy, due this is possible make improvements 
        /// that help to show a history of the object during the execution of the 
        /// aplication.
        /// </summary>
        public virtual string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            // Unlike Name, the value is stored as given, without trimming, and null is passed
            // through.
            set
            {
                if (ReadOnly && value != (string)GetValue(DescriptionProperty))
                    throw new System.FieldAccessException("El campo es de solo lectura.");
                SetValue(DescriptionProperty, value);
            }
        }

        /// <summary>
        /// Is necessary create a SetValue for to manage the thread excepcion
        /// </summary>
        /// <param name="dp">Dependency propety to be settted</param>
        /// <param name="value">Value to asigned to the DependencyProperty</param>
        protected void SetValue(DependencyProperty dp, object value)
        {
            // The dispatcher thread is the thread that created this object. On it the value is set
            // directly; on any other thread Dispatcher.Invoke runs the same set synchronously on
            // that thread at Render priority, so the caller blocks until the value, and its change
            // callback, have been applied.
            if (object.Equals(Thread.CurrentThread, this.Dispatcher.Thread))
            {
                //This call for the de base class
                base.SetValue(dp, value);
            }
            else
            {
                this.Dispatcher.Invoke(DispatcherPriority.Render, new SendOrPostCallback(delegate(object e)
                {
                    //This call for the de base class
                    base.SetValue(dp, value);
                }), value
                );
            }
        }

        /// <summary>
        /// Is necessary create a GetValue for to manage the thread excepcion.
        /// </summary>
        /// <param name="dp">DependecyProperty to get the value</param>
        /// <returns></returns>
        protected object GetValue(DependencyProperty dp)
        {
            // Same routing as SetValue: reads on another thread wait for the dispatcher thread to
            // run base.GetValue and return its result through Invoke.
            if (object.Equals(Thread.CurrentThread, this.Dispatcher.Thread))
            {
                return base.GetValue(dp);
            }
            else
            {
                return this.Dispatcher.Invoke(DispatcherPriority.Render, new DispatcherOperationCallback(delegate(object e)
                {
                    return base.GetValue(dp);
                }), dp);
            }
        }



        /// <summary>
        /// Gior's Member, this guid is the Unic Identifier to the elemento
        /// </summary>
        public System.Guid Guid
        {
            get
            {
                return _guid;
            }
            // Moves the registry entry with the Guid: the old key is removed before the new one is
            // added, so FullElements stays keyed by the current value. Guid.Empty removes the
            // element without adding it back. If the new value already belongs to another element,
            // Add throws after the old key is gone, so this element ends up unregistered while
            // _guid keeps its old value. GenericClone uses this setter to move a copy from its
            // constructor Guid to a fresh one.
            set
            {
                if (FullElements.ContainsKey(_guid))
                    FullElements.Remove(_guid);
                if (value != System.Guid.Empty)
                    FullElements.Add(value, this);
                _guid = value;
            }
        }


        /// <summary>
        /// This value indicate if a element waa cloned 
        /// </summary>
        public bool IsCloned { get; protected set; }


        /// <summary>
        /// Get or set if a element is read only. Creat ethe same element to get a read Write Element
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            // The setter does no checks, so an element can be made writable again by setting
            // false; GenericClone always sets false on the copies it fills.
            set
            {
                _readOnly = value;
            }
        }

        /// <summary>
        /// That is the implemenation of the interface publics IClonable 
        /// that will let as to copy a gioconda elemento 
        /// </summary>
        /// <returns>An element, of the same
        /// type that this, but in this case, other guid
        /// </returns>
        public virtual object Clone()
        {
            // Clearing first keeps copies made in an earlier Clone call from being reused here.
            // GenericClone then copies this element, forcing nothing: if a derived type set
            // IsCloned false, or its type has no public parameterless constructor, the same
            // instance comes back instead of a copy.
            OldObjectClonedObjet.Clear();
            return GenericClone(this);
        }

        /// <summary>
        /// Used to change the name of a GiocondaElements 
        /// </summary>
        /// <param name="sender">Object to evaluate</param>
        /// <param name="e">Arguments of the DependencyProperty</param>
        protected static void OnChangedProperty(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Runs for both Name and Description. When ReadOnly is true, a changed value makes the
            // callback throw FieldAccessException, which reaches the code that called the setter;
            // when ReadOnly is false the change goes on to the hooks below.
            if (e.NewValue != e.OldValue && ((GiocondaElement)sender).ReadOnly)
            {
                throw new System.FieldAccessException("El campo es de solo lectura.");
            }

            // Routes the change to the matching virtual hook with the old and new strings; the
            // base hooks are empty, so behaviour on rename or redescribe comes from overrides.
            if (e.Property == NameProperty)
            {
                (sender as GiocondaElement).OnChangeName((string)e.OldValue, (string)e.NewValue);
            }
            if (e.Property == DescriptionProperty)
            {
                (sender as GiocondaElement).OnChangeDescription((string)e.OldValue, (string)e.NewValue);
            }

        }
        /// <summary>
        /// Virtual method is allow a element use a different procedure when the name of element is changed
        /// </summary>
        /// <param name="oldValue">Old value of the element's name </param>
        /// <param name="newValue">New value element's name</param>
        protected virtual void OnChangeName(string oldValue, string newValue)
        {

        }
        /// <summary>
        /// Virtual method is allow a element use a different procedure when the Description of element is changed
        /// </summary>
        /// <param name="oldValue">Old value of the element's Description </param>
        /// <param name="newValue">New value element's Description</param>
        protected virtual void OnChangeDescription(string oldValue, string newValue)
        {

        }
        #endregion Public Members

        #region Cloned Members

        /// <summary>
        /// Clone the innerElements that is part of the 
        /// implemenation of the interface IClonable.
        /// </summary>
        /// <param name="savePersistantObjects">Not used by this implementation</param>
        /// <returns>A <see cref="System.Object"/> that identify the object that was create to the new element </returns>
        public virtual object Clone(bool savePersistantObjects)
        {
            // Delegates to Clone(), so it also clears the shared clone map before copying; the
            // flag does not change the result.
            return Clone();
        }

        /// <summary>
        /// Reports whether moving the named member from its current element to newValue would leave
        /// that element outside the model. It looks for a public property of that name first and a
        /// public field only if there is none, holds null in the member while NewGiocondaModel
        /// searches by Guid, then writes the original value back. Example: member holds A, newValue
        /// is B, and the search finds no NewImageType with A's Guid, so the result is true; if
        /// newValue is A, or the member is null, the result is false.
        /// </summary>
        public bool IsErasedAfterChange(string nameElementToChange, GiocondaElement newValue)
        {
            bool result = false;
            var type = this.GetType();
            FieldInfo field = null;
            PropertyInfo property = type.GetProperties().FirstOrDefault(e => e.Name == nameElementToChange);
            if (property == null)
            {
                field = type.GetFields().FirstOrDefault(e => e.Name == nameElementToChange);
            }
            GiocondaElement realValue;
            if (property != null)
            {
                realValue = property.GetValue(this, null) as GiocondaElement;
                property.SetValue(this, null, null);
            }
            else if (field != null)
            {
                realValue = field.GetValue(this) as GiocondaElement;
                field.SetValue(this, null);
            }
            else
            {
                // Reached when neither a public property nor a public field has the given name;
                // nothing has been changed at this point.
                throw new MissingMemberException("No existe la propiedad o campo con nombre:" + nameElementToChange);
            }


            // The == here compares references, so a different instance with the same Guid as the
            // current value still counts as a change.
            if (!(realValue == newValue) && realValue != null &&
                NewGiocondaModel.GetNewGiocondaModel(false, false).FindElementByGuid<NewImageType>(realValue.Guid) == null)
            {
                result = true;
            }
            if (property != null)
                property.SetValue(this, realValue, null);
            else
                field.SetValue(this, realValue);
            return result;

        }
        #endregion Cloned Members

        #region Dependent Members
        /// <summary>
        /// Get the element that are depends of a current Gioconda Element.
        /// </summary>
        /// <returns></returns>
        public List<GiocondaElement> GetDependants()
        {
            // With GiocondaElement as T every reachable element qualifies, this one included.
            return GetDependants<GiocondaElement>();
        }

        /// <summary>
        /// Get the element of a determinated type that are depends of a current Gioconda Element.
        /// </summary>
        /// <returns></returns>
        public List<T> GetDependants<T>() where T : GiocondaElement
        {
            // The first list records every element visited, which stops revisits and ends cycles;
            // the second keeps only those of type T, in visit order, so this element comes first
            // when it is a T.
            List<GiocondaElement> elementosExaminados = new List<GiocondaElement>();

            List<T> elementostExaminados = new List<T>();

            this.GetDependants<T>(ref elementosExaminados, ref elementostExaminados);
            return elementostExaminados;
        }

        /// <summary>
        /// Depth-first walk: this element is marked visited before its members are read, so a
        /// member that leads back here is skipped. Every public instance field and property value
        /// goes to EvaluateDependants, which recurses into elements and into the items of
        /// enumerables. Virtual so derived types can change how their members are walked.
        /// </summary>
        public virtual void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados) where T : GiocondaElement
        {


            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);

                if (this is T)
                    elementosTExaminados.Add(this as T);

                Type type = this.GetType();

                FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                foreach (FieldInfo field in fields)
                {
                    object value = field.GetValue(this);

                    EvaluateDependants<T>(value, ref elementosExaminados, ref elementosTExaminados);

                }
                PropertyInfo[] properties = type.GetProperties((BindingFlags.Public | BindingFlags.Instance));
                foreach (PropertyInfo prop in properties)
                {
                    // Properties with these four names are never read, so an element reachable
                    // only through one of them is not returned.
                    if (prop.Name != "SampleImageBytes" && prop.Name != "FooterImageBytes" && prop.Name != "HeaderImageBytes" && prop.Name != "Script")
                    {
                        object value = prop.GetValue(this, null);

                        EvaluateDependants<T>(value, ref elementosExaminados, ref elementosTExaminados);
                    }

                }
            }
        }
        private static void EvaluateDependants<T>(object value, ref  List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados) where T : GiocondaElement
        {

            // For a value that is not an element the Contains test looks for null, which is never
            // added, so such values always go on. An enumerable has each item evaluated, so nested
            // lists are walked; a string yields characters, which are neither elements nor
            // enumerables and are dropped. An element that is also enumerable gets both
            // treatments.
            if (value != null && !elementosExaminados.Contains(value as GiocondaElement))
            {
                if (value is IEnumerable)
                {
                    foreach (object o in (value as IEnumerable))
                    {
                        EvaluateDependants<T>(o, ref elementosExaminados, ref elementosTExaminados);
                    }
                }
                if (value is GiocondaElement)
                {
                    (value as GiocondaElement).GetDependants<T>(ref elementosExaminados, ref elementosTExaminados);
                }

            }

        }
        #endregion Dependents Members

        #region Private Members

        /// <summary>
        /// Clone entry point used by Clone(): no forced copy and no target object.
        /// </summary>
        private static object GenericClone(object self)
        {
            return GenericClone(self, false);
        }

        /// <summary>
        /// Decides per value whether to reuse or copy. With no target, a value is reused when it is
        /// an element whose IsCloned is false and no copy is forced, or when its type has no public
        /// parameterless constructor. Otherwise a target is created, or the given one used, and
        /// filled from the public instance fields first and then the public instance properties.
        /// Every recursive call passes false, so a forced copy applies to the top value only.
        /// </summary>
        public static object GenericClone(object self, bool forceGiocondaElementClone, object resultObject = null)
        {
            //This is a limiteration is aesier to ocurrence that create a new ocurrence, a icloneable object or any other basic element
            //is forced directly
            Type type = self.GetType();
            // Examples of reuse: a string or a boxed int or enum has no public parameterless
            // constructor, so the same object comes back.
            if ((resultObject == null) && (((self is GiocondaElement) && !(self as GiocondaElement).IsCloned && !forceGiocondaElementClone)
                || type.GetConstructor(new Type[] { }) == null))
            {
                //Especial limitaition Gioconda.Model.Types.Draw has a opactity atribute that is read Only, to force this behaviour 
                if (self is Draw)
                {
                    // A Draw that would be reused is replaced by the result of its own Clone; this
                    // check runs only on the reuse path.
                    resultObject = (self as Draw).Clone();
                }

                resultObject = resultObject == null ? self : resultObject;
            }
            else
            {
                // A new instance comes from the public parameterless constructor; for an element
                // that constructor also registers it in FullElements under a new Guid. A given
                // target is filled in place instead.
                resultObject = resultObject == null ? type.GetConstructor(new Type[] { }).Invoke(new object[] { }) : resultObject;
                if (self is GiocondaElement && !OldObjectClonedObjet.ContainsKey(self as GiocondaElement))
                    OldObjectClonedObjet.Add(self as GiocondaElement, resultObject as GiocondaElement);

                //1. Profile for X object in Taxonomy.
                FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
                //2. Profile for X have the clone from X
                foreach (var item in fields)
                {
                    // Field values are handled in this order: an element is looked up in the clone
                    // map or cloned and recorded; an ICloneable gets its own Clone, which for an
                    // array is shallow and for a string returns the same instance; a value whose
                    // direct base type is not Object is passed to GenericClone; other values are
                    // kept as they are, apart from the List handling below.
                    var fieldValue = item.GetValue(self);

                    if (fieldValue is GiocondaElement)
                    {
                        GiocondaElement gEFieldValue = fieldValue as GiocondaElement;
                        // Example: two fields both referring to element E; the first clones E into
                        // E2 and records E→E2, the second finds E in the map and gets E2, so the
                        // copy keeps one shared instance.
                        if (OldObjectClonedObjet.ContainsKey(gEFieldValue))
                            fieldValue = OldObjectClonedObjet[gEFieldValue];
                        else
                        {
                            fieldValue = GenericClone(fieldValue);
                            OldObjectClonedObjet[gEFieldValue] = fieldValue as GiocondaElement;
                        }
                    }
                    else if (fieldValue is System.ICloneable)
                    {
                        fieldValue = (fieldValue as System.ICloneable).Clone();
                    }
                    else if (fieldValue != null && !fieldValue.GetType().BaseType.Name.Equals("Object"))
                    {
                        fieldValue = GenericClone(fieldValue);
                    }
                    else if (fieldValue != null)
                    {
                        if (!fieldValue.GetType().BaseType.Name.Equals("Object"))
                        {
                            fieldValue = GenericClone(fieldValue);
                        }
                        else if (fieldValue.GetType().Name.StartsWith("List"))
                        {
                            // The target's own list, made when the target was built, is read from
                            // the same field and cleared, then receives a copy of each source
                            // item, chosen with the same element, ICloneable and GenericClone
                            // rules as single values.
                            var fieldValueList = item.GetValue(resultObject);
                            MethodInfo method = fieldValueList.GetType().GetMethod("Clear");
                            method.Invoke(fieldValueList, null);

                            foreach (var j in (IEnumerable)fieldValue)
                            {
                                // Add is looked up by name on the runtime list type, so any type
                                // named like List with an Add method fits.
                                var methodAdd = fieldValueList.GetType().GetMethod("Add");
                                object result;
                                if (j is GiocondaElement)
                                {
                                    GiocondaElement giocondaElement = j as GiocondaElement;
                                    if (OldObjectClonedObjet.ContainsKey(giocondaElement))
                                        result = OldObjectClonedObjet[giocondaElement];
                                    else
                                    {
                                        result = GenericClone(giocondaElement);
                                        OldObjectClonedObjet[giocondaElement] = result as GiocondaElement;
                                    }
                                }
                                else if (j is ICloneable)
                                {
                                    result = (j as ICloneable).Clone();
                                }
                                else
                                {
                                    result = GenericClone(j);
                                }

                                methodAdd.Invoke(fieldValueList, new object[] { result });
                            }
                            fieldValue = fieldValueList;
                        }
                    }
                    item.SetValue(resultObject, fieldValue);
                }

                //3. Then the recursive profile for X
                PropertyInfo[] properties = type.GetProperties((BindingFlags.Public | BindingFlags.Instance));
                // Properties are handled after all fields. The names ReadOnly and Guid get special
                // values on any type cloned here, not only on elements.
                foreach (PropertyInfo prop in properties)
                {
                    object propertyValue = prop.GetValue(self, null);
                    // The copy is always made writable, whatever the source's ReadOnly value.
                    if (prop.Name == "ReadOnly")
                    {
                        //this sentence is nesesary only for clone the gioconda elements
                        prop.SetValue(resultObject, false, null);
                    }
                    else if (prop.Name == "Guid")
                    {
                        // Goes through the Guid setter, so the copy's constructor Guid leaves
                        // FullElements and the fresh one takes its place; the copy never shares
                        // the source's Guid.
                        prop.SetValue(resultObject, System.Guid.NewGuid(), null);
                    }
                    else if (propertyValue != null)
                    {
                        // Writable non-null properties follow the field rules, except that a value
                        // whose direct base type name starts with "Bitmap" is kept as the same
                        // instance instead of being passed to GenericClone.
                        if (prop.CanWrite && !propertyValue.GetType().Name.StartsWith("List"))
                        {
                            if (propertyValue is GiocondaElement)
                            {
                                GiocondaElement giocondaElement = propertyValue as GiocondaElement;
                                if (OldObjectClonedObjet.ContainsKey(giocondaElement))
                                    propertyValue = OldObjectClonedObjet[giocondaElement];
                                else
                                {
                                    propertyValue = GenericClone(propertyValue);
                                    OldObjectClonedObjet[giocondaElement] = propertyValue as GiocondaElement;
                                }
                            }
                            else if (propertyValue is System.ICloneable)
                            {
                                propertyValue = (propertyValue as System.ICloneable).Clone();
                            }
                            else if (!propertyValue.GetType().BaseType.Name.Equals("Object") && !propertyValue.GetType().BaseType.Name.StartsWith("Bitmap"))
                            {
                                propertyValue = GenericClone(propertyValue);
                            }
                            prop.SetValue(resultObject, propertyValue, null);
                        }
                        else if (propertyValue.GetType().Name.StartsWith("List"))
                        {
                            var propertyValueList = prop.GetValue(resultObject, null);
                            if (propertyValueList == null)
                            {
                                propertyValueList = Activator.CreateInstance(propertyValue.GetType());
                                prop.SetValue(resultObject, propertyValueList, null);
                            }
                            MethodInfo method = propertyValueList.GetType().GetMethod("Clear");
                            method.Invoke(propertyValueList, null);
                            foreach (var j in (IEnumerable)propertyValue)
                            {
                                var methodAdd = propertyValueList.GetType().GetMethod("Add");
                                object result;
                                if (j is GiocondaElement)
                                {
                                    GiocondaElement giocondaElement = j as GiocondaElement;
                                    if (OldObjectClonedObjet.ContainsKey(giocondaElement))
                                        result = OldObjectClonedObjet[giocondaElement];
                                    else
                                    {
                                        result = GenericClone(giocondaElement);
                                        OldObjectClonedObjet[giocondaElement] = result as GiocondaElement;
                                    }
                                }
                                else if (j is ICloneable)
                                {
                                    result = (j as ICloneable).Clone();
                                }
                                else
                                {
                                    result = GenericClone(j);
                                }
                                if (!prop.Name.Contains("NewColumns"))
                                {
                                    methodAdd.Invoke(propertyValueList, new object[] { result });
                                }
                                else
                                {
                                    resultObject.GetType().GetMethod("AddColumn").Invoke(resultObject, new object[] { result });
                                }

                            }
                        }
                    }
                    else
                    {
                        // A null writable property is copied as null, so a value the target's
                        // constructor had set there is overwritten with null.
                        if (prop.CanWrite)
                        {
                            prop.SetValue(resultObject, propertyValue, null);
                        }
                    }

                }
            }
            // The result is the source itself, a Draw's own clone, or the filled target.
            return resultObject;
        }

        /// <summary>
        /// Makes references share instances by Guid: each element found through this element's
        /// public fields and properties is swapped for the instance that oldElements holds under
        /// its Guid. An element whose Guid is not yet there is added and walked in turn, so after
        /// the call every reachable reference with a given Guid points to one instance, either the
        /// one supplied or the first met. The caller's dictionary is filled as the walk goes.
        /// </summary>
        internal void UpdateDependents(Dictionary<Guid, GiocondaElement> oldElements)
        {

            Type type = this.GetType();
            FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (FieldInfo field in fields)
            {
                Type fieldType = field.FieldType;
                bool isList = fieldType.Name.StartsWith("List");
                // Selection goes by declared type: an element type, GiocondaElement itself or
                // object counts as an element slot, and a type name starting with "List" counts as
                // a list; members declared as interfaces or other types are skipped. An object
                // field holding a string gives null from the cast below and is skipped.
                bool isGiocondaElement = fieldType.IsSubclassOf(typeof(GiocondaElement)) || fieldType == typeof(GiocondaElement) || fieldType == typeof(object);
                if (!isGiocondaElement && !isList)
                {
                    continue;
                }

                object value = field.GetValue(this);
                if (isGiocondaElement)
                {
                    GiocondaElement valueGiocondaElement = value as GiocondaElement;
                    if (valueGiocondaElement == null)
                    {
                        continue;
                    }
                    // Example: field holds X with Guid G and oldElements maps G to Y, so the field
                    // is set to Y; if G is absent, G→X is recorded and X's own references are
                    // updated before the walk moves on.
                    if (oldElements.ContainsKey(valueGiocondaElement.Guid))
                    {
                        field.SetValue(this, oldElements[valueGiocondaElement.Guid]);
                    }
                    else
                    {
                        oldElements.Add(valueGiocondaElement.Guid, valueGiocondaElement);
                        valueGiocondaElement.UpdateDependents(oldElements);
                    }

                }
                else
                {
                    var enumerableValue = value as IEnumerable;
                    // IndexOf, Insert and Remove are found by name on the runtime list type, so
                    // the list is edited through whatever List type it is.
                    var indexOfMethod = value.GetType().GetMethods().FirstOrDefault(e => e.Name == "IndexOf" && e.ReturnType.Equals(typeof(int)));
                    var insertMethod = value.GetType().GetMethod("Insert");
                    var removeMethod = value.GetType().GetMethod("Remove");

                    // Replacements are collected first and applied after the loop, since changing
                    // a List<T> while enumerating it throws InvalidOperationException.
                    Dictionary<object, object> replacing = new Dictionary<object, object>();
                    foreach (var subValue in enumerableValue)
                    {
                        GiocondaElement subValueGiocondaElement = subValue as GiocondaElement;
                        if (subValueGiocondaElement != null)
                        {
                            if (oldElements.ContainsKey(subValueGiocondaElement.Guid))
                            {
                                if (!replacing.ContainsKey(subValueGiocondaElement))
                                    replacing.Add(subValueGiocondaElement, oldElements[subValueGiocondaElement.Guid]);
                            }
                            else
                            {
                                oldElements.Add(subValueGiocondaElement.Guid, subValueGiocondaElement);
                                subValueGiocondaElement.UpdateDependents(oldElements);
                            }
                        }
                    }
                    // Each replacement keeps its position: IndexOf finds the first occurrence,
                    // Remove drops it and Insert puts the stored instance at that index, repeated
                    // while the item is still found, so [A, B, A] where A's Guid maps to A2
                    // becomes [A2, B, A2].
                    foreach (GiocondaElement replacingItem in replacing.Keys)
                    {
                        int index = (int)indexOfMethod.Invoke(value, new object[] { replacingItem });
                        while (index >= 0 && !object.ReferenceEquals(replacing[replacingItem], replacingItem))
                        {
                            removeMethod.Invoke(value, new object[] { replacingItem });
                            insertMethod.Invoke(value, new object[] { index, replacing[replacingItem] });
                            index = (int)indexOfMethod.Invoke(value, new object[] { replacingItem });
                        }
                    }


                }
            }

            // Properties are handled the same way after all fields, with the differences noted
            // below.
            PropertyInfo[] properties = type.GetProperties((BindingFlags.Public | BindingFlags.Instance));
            foreach (PropertyInfo prop in properties)
            {
                Type propertyType = prop.PropertyType;
                bool isList = propertyType.Name.StartsWith("List");
                bool isGiocondaElement = propertyType.IsSubclassOf(typeof(GiocondaElement)) || propertyType == typeof(GiocondaElement) || propertyType == typeof(object);

                if (!isGiocondaElement && !isList)
                {
                    continue;
                }
                object value = prop.GetValue(this, null);
                // A read-only element property is neither replaced nor walked; list properties are
                // handled whether writable or not, since the list object itself is edited.
                if (isGiocondaElement && prop.CanWrite)
                {
                    GiocondaElement elementValue = value as GiocondaElement;
                    if (elementValue != null)
                    {
                        if (oldElements.ContainsKey(elementValue.Guid))
                        {
                            prop.SetValue(this, oldElements[elementValue.Guid], null);
                        }
                        else
                        {
                            oldElements.Add(elementValue.Guid, elementValue);
                            elementValue.UpdateDependents(oldElements);
                        }
                    }
                }
                else if (isList)
                {
                    var enumerableValue = value as IEnumerable;
                    var indexOfMethod = value.GetType().GetMethods().FirstOrDefault(e => e.Name == "IndexOf" && e.ReturnType.Equals(typeof(int)));
                    var insertMethod = value.GetType().GetMethod("Insert");
                    var removeMethod = value.GetType().GetMethod("Remove");

                    Dictionary<object, object> replacing = new Dictionary<object, object>();
                    foreach (var subValue in enumerableValue)
                    {
                        GiocondaElement subValueGiocondaElement = subValue as GiocondaElement;
                        if (subValueGiocondaElement != null)
                        {
                            // An item already queued for replacement matches neither branch, so a
                            // repeated item is neither queued again nor walked again.
                            if (oldElements.ContainsKey(subValueGiocondaElement.Guid) && !replacing.ContainsKey(subValueGiocondaElement))
                            {
                                replacing.Add(subValueGiocondaElement, oldElements[subValueGiocondaElement.Guid]);
                            }
                            else if (!replacing.ContainsKey(subValueGiocondaElement))
                            {
                                oldElements.Add(subValueGiocondaElement.Guid, subValueGiocondaElement);
                                subValueGiocondaElement.UpdateDependents(oldElements);
                            }
                        }
                    }
                    foreach (GiocondaElement replacingItem in replacing.Keys)
                    {
                        int index = (int)indexOfMethod.Invoke(value, new object[] { replacingItem });
                        while (index >= 0 && !object.ReferenceEquals(replacing[replacingItem], replacingItem))
                        {
                            removeMethod.Invoke(value, new object[] { replacingItem });
                            insertMethod.Invoke(value, new object[] { index, replacing[replacingItem] });
                            index = (int)indexOfMethod.Invoke(value, new object[] { replacingItem });
                        }
                    }
                }
            }


        }
        #endregion Private Members
    }
}
