/*
 * Groups measures and other elements into a named table and supports copying and dependency walks.
 * Both Clone overloads build a new table carrying this table's name, projection and description,
 * with ReadOnly cleared. They differ in whether measures are shared or copied. GetDependants
 * visits the table once, collects it if it is a T, and recurses through its children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Zenvidor.Panacea.Gioconda.Models.NewTaxonomy
{
    public class Table : GiocondaElement
    {
        private readonly List<GiocondaElement> _children = new List<GiocondaElement>();
        protected static BitmapSource _icon;

        public Table()
            : base(null)
        {
        }

        public Table(string nombreTabla)
            : base(null)
        {
            Name = nombreTabla;
        }

        public Table(Guid? ownerProjection, string nombreTabla)
            : base(ownerProjection)
        {
            Name = nombreTabla;
        }


        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public List<GiocondaElement> Children
        {
            get { return _children; }
        }

        public override BitmapSource Icon
        {
            get
            {
                 return _icon ?? (_icon = new BitmapImage(new Uri("pack://application:,,,/Gioconda;component/Imagenes/iconoTablas.png", UriKind.RelativeOrAbsolute)));

            }
        }


        /// <summary>
        /// There are three outcomes. With isCloneMeasures false the result is an empty table,
        /// whatever the second flag says. With isCloneMeasures true and generateNewClonedMeasures
        /// false, the new table shares the very same child objects. With both true, each Measure
        /// gets its own copy via Clone(true) while other children stay shared.
        /// </summary>
        public object Clone(bool isCloneMeasures = true, bool generateNewClonedMeasures = false)
        {
            // The placeholder name is overwritten below with this table's name.
            Table nuevaTabla = new Table("Nueva tabla");

            if (isCloneMeasures)
            {
                if (!generateNewClonedMeasures)
                {
                    nuevaTabla.Children.AddRange(Children);
                }
                else
                {
                    foreach (var child in Children)
                    {
                       if (child is Measure)
                        {
                            Measure measure = child as Measure;
                            nuevaTabla.Children.Add((Measure)measure.Clone(true));    
                        }
                       else
                        {
                            nuevaTabla.Children.Add(child);   
                        }
                    }
                    
                }
            }
            
            nuevaTabla.Name = this.Name;
            nuevaTabla.ReadOnly = false;
            nuevaTabla.GuidProjection = GuidProjection;
            nuevaTabla.Description = this.Description;

            return nuevaTabla;
        }
        /// <summary>
        /// Behaves like the two-flag overload with generateNewClonedMeasures false. When children
        /// are copied they are the same instances, so editing a measure shows in both tables.
        /// </summary>
        public override object Clone(bool isCloneMeasures = true)
        {
            Table nuevaTabla = new Table("Nueva tabla");

            if (isCloneMeasures)
            {
                nuevaTabla.Children.AddRange(this.Children);    
            }

            nuevaTabla.Name = this.Name;
            nuevaTabla.ReadOnly = false;
            nuevaTabla.GuidProjection = GuidProjection;
            nuevaTabla.Description = this.Description;

            return nuevaTabla;
        }

        public override void GetDependants<T>(ref List<GiocondaElement> elementosExaminados, ref List<T> elementosTExaminados)
        {
            // Examined elements are tracked so that each is visited once, even when it is reached
            // along several paths.
            if (!elementosExaminados.Contains(this))
            {
                elementosExaminados.Add(this);

                if (this is T)
                {
                    elementosTExaminados.Add(this as T);
                }

                foreach (GiocondaElement child in Children)
                {
                    child.GetDependants<T>(ref elementosExaminados, ref elementosTExaminados);
                }
            }
        }
    }
}
