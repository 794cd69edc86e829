/*
 * Holds the credits as a three-level tree of companies, groups and employees, read through count
 * and name getters indexed by position, so a reader walks it with nested loops bounded by
 * GetCreditLength, GetGroupsLength and GetEmployeesLength.
 */
using UnityEngine;

/// <summary>
/// The credits: companies, each with groups of employees. Any name or title may be empty.
/// </summary>
public class CreditsScriptableObject : ScriptableObject
{
  [System.Serializable]
  public class Employee
  {
    public string Name = string.Empty;
    public string Title = string.Empty;
  }

  [System.Serializable]
  public class Group
  {
    public string Name = string.Empty;
    public Employee[] Employees = new Employee[0];
  }

  [System.Serializable]
  public class Company
  {
    public string Name = string.Empty;
    public Group[] Groups = new Group[0];
  }

  /// <summary>
  /// Filled in the inspector and empty by default, in which case GetCreditLength returns 0 and
  /// there is nothing to read.
  /// </summary>
  [SerializeField]
  private Company[] Companies = new Company[0];

  public int GetCreditLength()
  {
    return Companies.Length;
  }

  /// <summary>
  /// Each index must be below the count from the matching length getter; none is checked here, so
  /// an out-of-range index throws.
  /// </summary>
  public string GetCompanyName(int InCompany)
  {
    return Companies[InCompany].Name;
  }

  public int GetGroupsLength(int InCompany)
  {
    return Companies[InCompany].Groups.Length;
  }

  public string GetGroupName(int InCompany, int InGroup)
  {
    return Companies[InCompany].Groups[InGroup].Name;
  }

  public int GetEmployeesLength(int InCompany, int InGroup)
  {
    return Companies[InCompany].Groups[InGroup].Employees.Length;
  }

  public string GetEmployeeName(int InCompany, int InGroup, int InEmployee)
  {
    return Companies[InCompany].Groups[InGroup].Employees[InEmployee].Name;
  }

  public string GetEmployeeTitle(int InCompany, int InGroup, int InEmployee)
  {
    return Companies[InCompany].Groups[InGroup].Employees[InEmployee].Title;
  }
}
