/*
 * Empty abstract base class that the model types here derive from.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace MELDADEX.Store.Core.EntityFramework.Models
{
    public abstract class BaseModel
    {
    }//BaseModel class
}//MELDADEX.Store.Core.EntityFramework.Models namespace
