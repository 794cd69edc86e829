/*
 * Builds the credits list once in Awake, nesting company headers, group headers and employee lines
 * from CreditsData. It then scrolls Viewport upward over CreditsTimeLength seconds of unscaled
 * time. OnEnable restarts the scroll from time zero, and OnCreditsWereFinished is raised once the
 * time has run out.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsDisplay : MonoBehaviour 
{ 
  public delegate void OnCreditsWereFinishedDelegate();

  public CreditsScriptableObject CreditsData;
  public CreditHeader CompanyPrefab;
  public CreditHeader GroupPrefab;
  public GameObject EmployeePrefab;
  public GameObject Viewport;
  public float CreditsTimeLength;

  private float BeginPosition;
  private float CurrentTime;
  private RectTransform MenuTransform;

  public OnCreditsWereFinishedDelegate OnCreditsWereFinished;

  protected void Awake()
  {
    CreateCreditsMenu();
    MenuTransform = Viewport.GetComponent<RectTransform>();
    BeginPosition = MenuTransform.localPosition.y;
  }
  
  public void OnEnable()
  {
    CurrentTime = 0.0f;
  }

  private void CreateCreditsMenu()
  {
    for (int i = 0; i < CreditsData.GetCreditLength(); ++i)
    {
      CreditHeader NewCompany = Instantiate(CompanyPrefab, this.gameObject.transform, false);
      NewCompany.HeaderName.text = CreditsData.GetCompanyName(i);
      // An empty name removes only the label; the header and its children container remain.
      if (NewCompany.HeaderName.text.Length == 0)
      {
        GameObject.Destroy(NewCompany.HeaderName.gameObject);
      }

      for (int j = 0; j < CreditsData.GetGroupsLength(i); ++j)
      {
        CreditHeader NewGroup = Instantiate(GroupPrefab, NewCompany.ChildrenGameObject.transform, false);
        NewGroup.HeaderName.text = CreditsData.GetGroupName(i, j);
        if (NewGroup.HeaderName.text.Length == 0)
        {
          GameObject.Destroy(NewGroup.HeaderName.gameObject);
        }

        for (int k = 0; k < CreditsData.GetEmployeesLength(i, j); ++k)
        {
          GameObject NewEmployee = Instantiate(EmployeePrefab, NewGroup.ChildrenGameObject.transform, false);
          NewEmployee.GetComponent<Text>().text = CreditsData.GetEmployeeName(i, j, k);
          string employeeTitle = CreditsData.GetEmployeeTitle(i, j, k);
          // A non-empty title is appended, giving lines like "Name - Title".
          if (employeeTitle.Length != 0)
          {
            Text newText = NewEmployee.GetComponent<Text>();
            newText.text = newText.text + " - " + employeeTitle;
          }
        }
      }
    }
  }

  private void Update()
  {
    // Example: with CreditsTimeLength 30, at 15 s Alpha is 0.5 and y sits halfway between
    // BeginPosition and the rect height; Mathf.Lerp clamps Alpha above 1.
    float Alpha = (CurrentTime / CreditsTimeLength);
    MenuTransform.localPosition = new Vector3(MenuTransform.localPosition.x, Mathf.Lerp(BeginPosition, MenuTransform.rect.height, Alpha), 0);
    CurrentTime += Time.unscaledDeltaTime;
    // Past the end, the delegate fires again on every later frame because CurrentTime keeps
    // growing, so listeners must tolerate repeat calls.
    if (CurrentTime > CreditsTimeLength)
    {
      if (OnCreditsWereFinished != null)
      {
        OnCreditsWereFinished();
      }
    }
  }
}
